/*
 * Declares the contract for a controller service. It has events that report completed actions,
 * telegram and register updates, errors, motor data, file loading and saving, and connection
 * changes. It has getters that hand out model objects for configuration, initial operation,
 * parameters, positioning, diagnostics and file handling. Its asynchronous operations read, write,
 * apply, save, load, reset and update the firmware of a connected controller. Connect, Disconnect,
 * WorkOffline and ShutDown govern the connection itself, and three read-only properties expose
 * identification status and whether a connection is up.
 */
using item.FenriVo.Interop;
using item.FenriVo.Models;
using item.FenriVo.Models.CommandLine;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Dashboard;
using item.FenriVo.Models.FileWizard;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Models.Parameters;
using item.FenriVo.Models.Parameters.IO;
using item.FenriVo.Models.Parameters.Interop;
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Models.Parameters.Safety;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Models.SidebarItems;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace item.FenriVo.Services
{
    public interface IServiceInterface
    {
        #region Event signatures
        /// <summary>
        /// Events are plain Action delegates rather than EventHandler, so subscribers receive only
        /// the payload and no sender.
        /// </summary>
        event Action<ActionEventArgs> ActionCompleted;
		event Action<Models.Parameters.Interop.TelegramEventArgs> TelegramUpdated;
		event Action<RegisterChangedInfo> RegisterUpdated;
		event Action<string> TransmissionError;
        event Action<List<string>> ErrorsReported;
        event Action<MotorData> MotorDataChanged;
        event Action InvalidReception;

        /// <summary>
        /// The three file-related events carry no payload, so a handler learns only which failure
        /// kind occurred.
        /// </summary>
        event Action UnsupportedFileVersion;
        event Action FileLoadingError;
        event Action FileSavingError;
        event Action<string> LoadingStarted;
        event Action LoadingEnded;
        event Action DataLoaded;
        event Action Connected;
        event Action Disconnected;
        event Action<TelegramStructure> TelegramStructureChanged;
        #endregion

        #region Models

        // Get instances
        BasicConfiguration            GetBasicConfiguration();
		DashboardWizard               GetDashboardWizard();
		ComponentSelection            GetComponentSelection();
        MotorConfiguration            GetMotorConfiguration();
        NullPointSelection            GetNullPointSelection();
        LimitSwitchConfiguration      GetLimitSwitchConfiguration();
        ReferenceDriveSettings        GetReferenceDriveSettings();
        ControllerEnableSettings      GetControllerEnableSettings();
        Models.InitialOperationNew.InitializationWizard GetInitializationWizardNew();
		Models.InitialOperationNew.Connection GetConnectionNew();
		DrivePrerequisites            GetDrivePrerequisites();
		Models.InitialOperationNew.RegulatorCalibration GetRegulatorCalibrationNew();
        Models.InitialOperationNew.FinalizeWizard GetFinalizeNew();
        SafetyParameters              GetSafetyParameters();
        SafetyModule                  GetSafetyModule();
        SafetyMonitoring              GetSafetyMonitoring();
        ErrorManagement               GetErrorManagement();
        MotorDataParameter            GetMotorDataParameter();
        RegulatorUnlock               GetRegulatorUnlock();
        MotorBrake                    GetMotorBrake();
        Regulator                     GetRegulator();
        Platform                      GetPlatform();
        BrakingResistance             GetBrakingResistance();
        AngleTransmitter              GetAngleTransmitter();
        PowerFactorControl            GetPowerFactorControl();
        CommandLine                   GetCommandLine();
        /// <summary>
        /// Writing variable objects takes a single input object, while reading addresses an object
        /// by a 16-bit index and an 8-bit subindex (0 to 255).
        /// </summary>
        Task                          WriteVariableObject(CommandLineInput input);
        Task<CommandLineResult>  ReadVariableObject(short index, byte subindex);
        /// <summary>
        /// This synchronous counterpart of ReadVariableObject takes the same index and subindex but
        /// returns its result without awaiting.
        /// </summary>
        CommandLineResult        GetVariableObject(short index, byte subindex);
        AnalogInput                   GetAnalogInput();
        AnalogOutput                  GetAnalogOutput();
        DigitalInput                  GetDigitalInput();
        DigitalOutput                 GetDigitalOutput();
        SetPoint                      GetSetPoint();
        Ethernet                      GetEthernet();
        CANOpen                       GetCANOpen();
        Profibus                      GetProfibus();
        Task                          RefreshProfibus(bool AlsoProfinet);     // the service needs to know what the currently loaded software version supports
        Task                          SetCANFeedConstant(double feedConstant);
        /// <summary>
        /// Unlike SetCANFeedConstant, which returns a plain Task, the Profibus variant yields a
        /// LogErrorCodes value for the caller to inspect.
        /// </summary>
        Task<Item.Ralvitia.ObjectService.LogErrorCodes> SetProfibusFeedConstant(double feedConstant);
        IEnumerable<PNUDescription>   GetPossiblePNUs();
        /// <summary>
        /// Telegram layouts are requested per ProfiBusTelegramType. EditTelegramStructure then
        /// targets one slot of that type with a PNU and a subindex.
        /// </summary>
        Task<TelegramStructure>       GetTelegramStructure(ProfiBusTelegramType telegramType);
        Task                          EditTelegramStructure(ProfiBusTelegramType telegramType, int slot, ProfiBusPNU pnu, int subIndex);
        ReferenceDrive                GetReferenceDrive();
		CourseProgram                 GetCourseProgram();
		TestDrive                     GetTestDrive();
        /// <summary>
        /// Position, Speed and Acceleration default to 0 and userCommand to false. C# bakes these
        /// defaults into each call site, so a call such as SendMovementCommand(mode) passes zeros.
        /// </summary>
        Task                          SendMovementCommand(MovementMode Mode, double Position = 0, double Speed = 0, double Acceleration = 0, bool userCommand = false);
        Task                          SaveNullPointInEncoder();
        Task                          LoadNullPointFromEncoder();
        Task                          DeleteNullPointFromEncoder();        
        /// <summary>
        /// Stored positions are addressed by an integer index here and in DeletePosition and
        /// ResetPosition. SetPositionData takes the whole PositionData object instead of an index.
        /// </summary>
        Task<PositionData>       GetPositionData(int index);
        Task                          SetPositionData(PositionData data);
        Task<IEnumerable<PositionData>> GetModifiedPositions();
        Task                          DeletePosition(int index);
        Task                          ResetPosition(int index);
        Task                          DeleteAllPositions();
        StatusModel                   GetStatusModel();
        ActualValues                  GetActualValues();
		Oscilloscope                  GetOscilloscope();
		IOMonitor                     GetIOMonitor();
		/// <summary>
		/// RefreshObject yields a double for a single target. RefreshObjects accepts any number of
		/// targets through params, including none, which passes an empty array, and yields no
		/// value.
		/// </summary>
		Task<double>                  RefreshObject(DataObject target);
		Task                          RefreshObjects(params DataObject[] targets);
		/// <summary>
		/// Subscriptions take a polling interval in milliseconds and a flag for sending history.
		/// Unsubscribe needs the same DataObject reference.
		/// </summary>
		void                          Subscribe(DataObject target, int intervalInMS, bool sendHistory);
        void                          Unsubscribe(DataObject target);
		FileWizard                    GetFileWizard();
		SystemReport                  GetSystemReport();
        string                        GetDriverInfo();
		MotorData                     GetCurrentMotor();

        // Controller actions
        void                          ApplyCANFactorGroup();
        void                          SubscribeTelegram();
        void                          UnsubscribeTelegram();
        Task                          ApplySafetyModule();
        Task                          ApplyBasicConfiguration();
        /// <summary>
        /// Linear unit and gearbox are chosen by integer numbers, as is the motor in
        /// ApplyMotorData. Component selection instead takes an IMD file name.
        /// </summary>
        Task                          ApplyLinearUnit(int linearUnitNumber, int gearBoxNumber);
        Task                          ApplyMotorData(int motorNumber);
        Task                          ApplySelectedComponents(string imdFileName);
        Task                          SetZeroPoint(double Offset, ReferenceMethod NewRefMethod);        
        Task                          StartReferencingPositive();
        Task                          StartReferencingNegative();
        Task                          StartReferencingCurrentlySelected();
        Task                          StartReferencingNoMovement();
        /// <summary>
        /// SuppressMessagebox defaults to false, so a call with no argument passes false.
        /// </summary>
        Task                          SaveToController(bool SuppressMessagebox = false);
        Task                          LoadFromController();
        Task                          SaveToFile(string fileName);
        /// <summary>
        /// The three flags default to true, so a call that passes only a file name requests product
        /// info, controller settings and positions together.
        /// </summary>
        Task                          OpenFromFile(string fileName, bool ProductInfo = true, bool ControllerSettings = true, bool Positions = true);
        Task                          ResetAndOpenImdFile(string fileName);
        /// <summary>
        /// Starting a firmware update yields an int. Progress is read separately as an int through
        /// GetFirmwareUpdateProgress, and CancelFirmwareUpdate takes no arguments.
        /// </summary>
        Task<int>                     StartFirmwareUpdate(string fileName);
        int                           GetFirmwareUpdateProgress();
        void                          CancelFirmwareUpdate();
        Task                          ResetControllerDefaults();
        Task                          ResetController();
        Task                          SaveAndResetController();
        Task                          ApplyPermanently();
        Task                          DeactivateAllBusSystems();
        Task                          DisableController();
        Task                          EnableController();

        void                          ClearAllErrors();
        void                          WorkOffline();
        /// <summary>
        /// requireConnection defaults to true. The device kind is chosen through ComDeviceType.
        /// </summary>
        void                          Connect(ComDeviceType device, bool requireConnection = true);
        void                          Disconnect();

        /// <summary>
        /// ShutDown is separate from Disconnect and WorkOffline and takes no arguments.
        /// </summary>
        void                          ShutDown();

        #endregion

        #region Properties

        /// <summary>
        /// All three properties are get-only, so callers can only read identification status,
        /// identification error and connection state.
        /// </summary>
        string                        IdentMOKStatus { get; }
        string                        IdentMOKError { get; }
        bool                          IsConnected { get; }

        #endregion

        #region Settings Controls

        /// <summary>
        /// The name is passed as a single string with no return value.
        /// </summary>
        void                          SetName(string Name);
		#endregion
	}
}
