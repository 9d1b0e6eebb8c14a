/*
 * Builds the page models the views bind to, each through Model, which by its summary makes each
 * model once. Most data objects come from Bind or BindReadOnly on a ComObjectType, or from
 * BindByName. Others are service-side fields this class keeps up to date itself, such as
 * connection and movement state, and several models share them. Models that follow library events
 * subscribe inside the Model factory. Movement also flows back: a page setting _movement sends a
 * movement command. OnMovementStatusChanged writes the library's mode into _movement, with
 * _readingMovement set so that the write is not sent again.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using item.FenriVo.Interop.DataWrapper;
using item.FenriVo.Models;
using item.FenriVo.Models.CommandLine;
using item.FenriVo.Models.Dashboard;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.FileWizard;
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Models.Parameters;
using item.FenriVo.Models.Parameters.IO;
using item.FenriVo.Models.Parameters.Interop;
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Models.Parameters.Safety;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Models.SidebarItems;
using item.FenriVo.Services;
using Item.Ralvitia.ObjectService;
using Catalogue = item.FenriVo.Models.InitialOperation;
using T = Item.Ralvitia.ObjectService.ComObjectType;
using OS = Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop
{
    /// <summary>
    /// Model getters: each model is made once; its data objects are wrappers bound to the controller
    /// objects of the same meaning, or service states (connection, movement) kept up to date here.
    /// </summary>
    public partial class ServiceInterface
    {
        /// <summary>
        /// Shared by Connection, FinalizeWizard, Profibus, ReferenceDrive and TestDrive, so one
        /// update reaches all of these pages.
        /// </summary>
        private readonly IntData _connectionStatus = new IntData();
        private readonly IntData _connectionDevice = new IntData();
        private readonly IntData _movement = new IntData();
        private readonly IntData _movementStatus = new IntData();
        private readonly BoolData _isMoving = new BoolData();
        /// <summary>
        /// ReadPositionCache counts it from 0 up to 100, and CourseProgram shows it.
        /// </summary>
        private readonly IntData _positionCachePercentage = new IntData();

        /// <summary>
        /// True only during OnMovementStatusChanged's write to _movement, so OnMovementSet can tell
        /// the library's own report apart from a page's request.
        /// </summary>
        private bool _readingMovement;

        private void OnMovementStatusChanged()
        {
            // The flag is cleared right after the assignment, so only a notification raised during
            // that assignment is ignored.
            _readingMovement = true;
            _movement.Value = (int)_objectService.MovementMode;
            _readingMovement = false;
            _movementStatus.Value = (int)_objectService.MovementStatus;
            // IsMoving is true only for STARTED; every other status reads as not moving.
            _isMoving.Value = _objectService.MovementStatus == Item.Ralvitia.ObjectService.MovementStatus.STARTED;
        }

        /// <summary>
        /// A page starts a movement by setting Movement to its mode (e.g. 1, CalibrateMotor) and stops
        /// it with 0 (NormalStop).
        /// </summary>
        private void OnMovementSet(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes count; other property notifications of the IntData are ignored.
            if (!_readingMovement && e.PropertyName == "Value")
            {
                // The mode is read before Run, so a later change of _movement does not alter the
                // queued command.
                var mode = (OS.MovementMode)_movement.Value;
                Run(() => _objectService.SendMovementCommandToController(mode));
            }
        }

        public Connection GetConnectionNew()
        {
            return Model(() => new Connection { ConnectionDevice = _connectionDevice, ConnectionStatus = _connectionStatus });
        }

        public ComponentSelection GetComponentSelection()
        {
            // BindReadOnly values; ApplySelectedComponents reads them to decide what to send.
            return Model(() => new ComponentSelection
            {
                CurrentProductData = GetProductData(),
                SelectedLinearUnit = BindReadOnly<IntData>(T.PRODNOLINEARUNIT),
                SelectedMotor = BindReadOnly<IntData>(T.PRODNOMOTOR),
                SelectedGearBox = BindReadOnly<IntData>(T.PRODNOGEARBOX),
                SelectedLimitSwitch = BindReadOnly<IntData>(T.PRODNOLIMITSWITCH),
            });
        }

        public MotorConfiguration GetMotorConfiguration()
        {
            // The possible positions are the catalogue's for the linear unit; the library announces
            // each linear unit it applies by its name (CURRENTLMUNAME).
            return Model(() =>
            {
                // follow runs once when the model is made and again on each CURRENTLMUNAME change.
                // Without a current linear unit the mask is 0, so no position is offered.
                var possible = new BitmaskData();
                Action follow = () =>
                {
                    var unit = _objectService.GetCurrentLMUData();
                    var mask = unit != null ? unit.TransmissionPositions : 0;
                    ToModels(() => possible.Values.SetBitmask(mask));
                };
                follow();
                // Registered once, because Model makes this model once.
                _objectService.RegisterChanged += (s, comObject) =>
                {
                    if (comObject.ID == T.CURRENTLMUNAME)
                        follow();
                };
                return new MotorConfiguration { PossibleTransmissionPositions = possible, TransmissionPosition = Bind<IntData>(T.TRANSMISSIONPOSITION) };
            });
        }

        public ControllerEnableSettings GetControllerEnableSettings()
        {
            return Model(() => new ControllerEnableSettings { ProductData = GetProductData(), UnlockSelector = Bind<UIntData>(T.REGLERFREIGABESELECTOR) });
        }

        public DrivePrerequisites GetDrivePrerequisites()
        {
            return Model(() => new DrivePrerequisites
            {
                ControllerLockStatus = Bind<BitmaskData>(T.CONTROLLERLOCKSTATUS),
                DigitalInputs = Bind<BitmaskData>(T.DIGITALINPUTS),
                FsmStatus = Bind<BitmaskData>(T.FSMSTATUS),
                FsmType = Bind<IntData>(T.FSMTYP),
                ProductData = GetProductData(),
            });
        }

        public ReferenceDriveSettings GetReferenceDriveSettings()
        {
            return Model(() => new ReferenceDriveSettings
            {
                ConfigWord224 = Bind<BitmaskData>(T.CONFIGWORD224),
                IOPinUsed = Bind<BitmaskData>(T.IOPINSUSED),
                CurrentLimitSwitch = Bind<IntData>(T.PRODNOLIMITSWITCH),
                ReferenceMethod = Bind<IntData>(T.REFERENZMETHODE),
                ReferenceTrigger = Bind<IntData>(T.DIGINREFSTART),
                ProductData = GetProductData(),
            });
        }

        public NullPointSelection GetNullPointSelection()
        {
            return Model(() => new NullPointSelection
            {
                ActualPosition = Bind<DoubleData>(T.POSACTUAL),
                OffsetPosition = Bind<DoubleData>(T.OFFSETREFPOSH),
                SecurityDistance = Bind<DoubleData>(T.SECURITYDISTANCE),
                UsableDistance = Bind<DoubleData>(T.USABLEDISTANCE),
                CurrentLimitSwitch = Bind<IntData>(T.PRODNOLIMITSWITCH),
                ReferenceMethod = Bind<IntData>(T.REFERENZMETHODE),
            });
        }

        public Models.InitialOperationNew.FinalizeWizard GetFinalizeNew()
        {
            return Model(() => new Models.InitialOperationNew.FinalizeWizard
            {
                ActualPosition = Bind<DoubleData>(T.POSACTUAL),
                OffsetPosition = Bind<DoubleData>(T.OFFSETREFPOSH),
                SecurityDistance = Bind<DoubleData>(T.SECURITYDISTANCE),
                UsableDistance = Bind<DoubleData>(T.USABLEDISTANCE),
                CurrentLimitSwitch = Bind<IntData>(T.PRODNOLIMITSWITCH),
                ReferenceMethod = Bind<IntData>(T.REFERENZMETHODE),
                ConnectionStatus = _connectionStatus,
                FsmType = Bind<IntData>(T.FSMTYP),
                ReferenceTrigger = Bind<IntData>(T.DIGINREFSTART),
                TechModule = Bind<IntData>(T.TYPTECHMODUL1),
            });
        }

        public Models.InitialOperationNew.InitializationWizard GetInitializationWizardNew()
        {
            return Model(() => new Models.InitialOperationNew.InitializationWizard
            {
                InitializationState = Bind<IntData>(T.INBETRIEBNAHMESTATUS),
                PelmeliaInitializationState = Bind<DoubleData>(T.INBETRIEBNAHMESTATUSITEM),
                ErrorCode = Bind<WordData>(T.ERRORCODE),
            });
        }

        public Models.InitialOperationNew.RegulatorCalibration GetRegulatorCalibrationNew()
        {
            return Model(() => new Models.InitialOperationNew.RegulatorCalibration
            {
                Movement = _movement,
                MovementStatus = _movementStatus,
                IdentMOKStatus = Bind<IntData>(T.IDENTMOKSTATUS),
            });
        }

        public LimitSwitchConfiguration GetLimitSwitchConfiguration() { return Model(() => new LimitSwitchConfiguration()); }
        public BasicConfiguration GetBasicConfiguration() { return Model(() => new BasicConfiguration()); }
        public DashboardWizard GetDashboardWizard() { return Model(() => new DashboardWizard()); }
        public SafetyParameters GetSafetyParameters() { return Model(() => BindByName(new SafetyParameters())); }
        public SafetyModule GetSafetyModule() { return Model(() => BindByName(new SafetyModule())); }
        public SafetyMonitoring GetSafetyMonitoring() { return Model(() => BindByName(new SafetyMonitoring())); }
        public ErrorManagement GetErrorManagement()
        {
            // The errors whose reaction can be set: the ones a project file stores (IMDFile_V2).
            int[] errors = { 2, 3, 4, 8, 10, 11, 12, 17, 18, 31, 40, 43 };
            // The same error list goes to the wrapper and to BindArray for each array, so the
            // wrapper and BindArray get the same error numbers. ErrorAction and ErrorMinAction
            // each use their own index and action objects.
            return Model(() => new ErrorManagement
            {
                ErrorAction = BindArray<IntArrayData, int>(
                    new IntArrayWrapper(Bind<UIntData>(T.ERRORACTIONINDEX), Bind<IntData>(T.ERRORACTION), errors), T.ERRORACTIONINDEX, errors),
                ErrorMinAction = BindArray<IntArrayData, int>(
                    new IntArrayWrapper(Bind<UIntData>(T.ERRORMINACTIONINDEX), Bind<IntData>(T.ERRORMINACTION), errors), T.ERRORMINACTIONINDEX, errors),
            });
        }
        public BrakingResistance GetBrakingResistance() { return Model(() => BindByName(new BrakingResistance())); }
        public AngleTransmitter GetAngleTransmitter() { return Model(() => BindByName(new AngleTransmitter())); }
        public PowerFactorControl GetPowerFactorControl() { return Model(() => BindByName(new PowerFactorControl())); }
        public CommandLine GetCommandLine() { return Model(() => new CommandLine()); }
        public AnalogInput GetAnalogInput() { return Model(() => BindByName(new AnalogInput())); }
        public AnalogOutput GetAnalogOutput() { return Model(() => BindByName(new AnalogOutput())); }
        public DigitalInput GetDigitalInput() { return Model(() => BindByName(new DigitalInput())); }
        public DigitalOutput GetDigitalOutput() { return Model(() => BindByName(new DigitalOutput())); }
        public SetPoint GetSetPoint() { return Model(() => new SetPoint()); }
        public StatusModel GetStatusModel() { return Model(() => new StatusModel()); }
        public ActualValues GetActualValues() { return Model(() => new ActualValues()); }
        public Oscilloscope GetOscilloscope() { return Model(() => new Oscilloscope()); }
        public IOMonitor GetIOMonitor() { return Model(() => new IOMonitor()); }
        public FileWizard GetFileWizard() { return Model(() => new FileWizard()); }
        public SystemReport GetSystemReport() { return Model(() => new SystemReport()); }

        /// <summary>
        /// CurrentMotor is the motor the controller has (it follows MotorChanged), not a binding:
        /// choosing another one takes effect by ApplyMotorData. TemperatureData holds the
        /// temperature-contact bits (4, 7) of IOHCONTROLBITS.
        /// </summary>
        public MotorDataParameter GetMotorDataParameter()
        {
            return Model(() =>
            {
                // AvailableMotors is read once when the model is made. CurrentMotor starts from
                // PRODNOMOTOR and is then set only from MotorChanged.
                var model = new MotorDataParameter
                {
                    AvailableMotors = _objectService.GetMotorList().Select(ToModel).ToList(),
                    CurrentMotor = new IntData { Value = _objectService.GetComObjectValue<int>(T.PRODNOMOTOR) },
                    TemperatureData = Bind<BitmaskData>(T.IOHCONTROLBITS),
                };
                // Updates only CurrentMotor, through ToModels; the motor list is not reread.
                _objectService.MotorChanged += (s, motor) => ToModels(() => model.CurrentMotor.Value = motor.ProductNumber);
                return model;
            });
        }

        public RegulatorUnlock GetRegulatorUnlock()
        {
            return Model(() => new RegulatorUnlock { ProductData = GetProductData(), UnlockSelector = Bind<UIntData>(T.REGLERFREIGABESELECTOR) });
        }

        public MotorBrake GetMotorBrake()
        {
            return Model(() => new MotorBrake { AutomaticBrake = Bind<DoubleData>(T.BREAKAUTOTIME) });
        }

        public Regulator GetRegulator()
        {
            // Shares _movement and _movementStatus with RegulatorCalibration, so a movement
            // started on either page shows on both.
            return Model(() => new Regulator { Movement = _movement, MovementStatus = _movementStatus });
        }

        public Platform GetPlatform()
        {
            return Model(() => new Platform
            {
                TorqueRise = Bind<DoubleData>(T.TORQUEACCELPOS),
                TorqueNegativeRise = Bind<DoubleData>(T.TORQUEACCELNEG),
                TorqueReduction = Bind<DoubleData>(T.TORQUEDECELPOS),
                TorqueNegativeReduction = Bind<DoubleData>(T.TORQUEDECELNEG),
                SpeedRegulationAcceleration = Bind<DoubleData>(T.DREHZAHLACCELPOS),
                SpeedRegulationNegativeAcceleration = Bind<DoubleData>(T.DREHZAHLACCELNEG),
                SpeedRegulationDeceleration = Bind<DoubleData>(T.DREHZAHLDECELPOS),
                SpeedRegulationNegativeDeceleration = Bind<DoubleData>(T.DREHZAHLDECELNEG),
            });
        }

        public Ethernet GetEthernet()
        {
            return Model(() => new Ethernet { EthernetConfig = Bind<IntData>(T.ETHCONFIG) });
        }

        /// <summary>
        /// Writing a unit recalculates the CAN factor group in the device library only; a unit the
        /// user changed is therefore followed by sending the group (ApplyCANFactorGroup).
        /// </summary>
        public CANOpen GetCANOpen()
        {
            return Model(() =>
            {
                var model = new CANOpen
                {
                    TechModule = Bind<IntData>(T.TYPTECHMODUL1),
                    Baudrate = Bind<UIntData>(T.CANOPENBAUDRATE),
                    PositionUnit = Bind<UIntData>(T.CANPOSUNITS),
                    SpeedUnit = Bind<UIntData>(T.CANSPEEDUNITS),
                    AccelerationUnit = Bind<UIntData>(T.CANACCELUNITS),
                    FeedConstantNumerator = Bind<IntData>(T.CANFEEDCONSTANTNUMERATOR),
                    FeedConstantDivisor = Bind<IntData>(T.CANFEEDCONSTANTDIVISOR),
                };
                // Each handler captures its own unit, since a foreach variable is new for every
                // iteration. The group is sent only for a change flagged HasChanged that arrives
                // while the unit is not refreshing.
                foreach (var unit in new[] { model.PositionUnit, model.SpeedUnit, model.AccelerationUnit })
                    unit.PropertyChanged += (s, e) => { if (unit.HasChanged && !unit.IsRefreshing) ApplyCANFactorGroup(); };
                return model;
            });
        }

        /// <summary>
        /// ProfinetInterface and ProfinetPort are the two Profinet setting registers the page applies
        /// with a save and reset: the protocol register, whose bits 16-19 hold the interface choice
        /// (the page's PROFINET_INTERFACE_MASK), and the other one, PROFINETPROFIENERGY.
        /// </summary>
        public Profibus GetProfibus()
        {
            return Model(() => new Profibus
            {
                ConnectionStatus = _connectionStatus,
                TechModule = Bind<IntData>(T.TYPTECHMODUL1),
                ProfinetInterface = Bind<IntData>(T.PROFINETPROTOCOLL),
                ProfinetPort = Bind<IntData>(T.PROFINETPROFIENERGY),
                ProfinetName = Bind<StringData>(T.PROFINETDEVICENAME),
                PositionBaseUnit = Bind<IntData>(T.PROFIBUSPOSITIONINDEX),
                PositionUnitScale = Bind<IntData>(T.PROFIBUSPOSITIONCONVERTINDEX),
                SpeedBaseUnit = Bind<IntData>(T.PROFIBUSSPEEDINDEX),
                SpeedUnitScale = Bind<IntData>(T.PROFIBUSSPEEDCONVERTINDEX),
                AccelerationBaseUnit = Bind<IntData>(T.PROFIBUSACCELINDEX),
                AccelerationUnitScale = Bind<IntData>(T.PROFIBUSACCELCONVERTINDEX),
                FeedConstantBaseUnit = Bind<IntData>(T.PROFIBUSFEEDCONSTANTINDEX),
                FeedConstantUnitScale = Bind<IntData>(T.PROFIBUSFEEDCONSTANTCONVERTINDEX),
                FeedConstantNumerator = Bind<IntData>(T.PROFIBUSFEEDCONSTANTNUMERATOR),
                FeedConstantDivisor = Bind<IntData>(T.PROFIBUSFEEDCONSTANTDIVISOR),
                OperationMode = Bind<BitmaskData>(T.BETRIEBSART),
                ProfibusControlWord = Bind<BitmaskData>(T.PROFIBUSCONTROLWORD),
                ProfibusStatusWord = Bind<BitmaskData>(T.PROFIBUSSTATUSWORD),
            });
        }

        public ReferenceDrive GetReferenceDrive()
        {
            return Model(() => new ReferenceDrive
            {
                ConnectionStatus = _connectionStatus,
                ReferenceMethod = Bind<IntData>(T.REFERENZMETHODE),
                EncoderStatus = Bind<BitmaskData>(T.RESOLVER_ENCODERSTATUS),
                // The switch types are bits of IOHCONTROLBITS (the limit switch's in bit 2); bit 3 is the reference switch's.
                ReferenceSwitchType = Bind<BitmaskData>(T.IOHCONTROLBITS),
                // Error action of error 256 (threshold), selected through the error action index.
                ThresholdActive = BindArray<UIntArrayData, uint>(
                    new UIntArrayWrapper(Bind<UIntData>(T.ERRORACTIONINDEX), Bind<UIntData>(T.ERRORACTION), 256), T.ERRORACTIONINDEX, 256),
                ProductData = GetProductData(),
            });
        }

        public CourseProgram GetCourseProgram()
        {
            return Model(() => new CourseProgram
            {
                // The position pointer: the record the controller is pointed at, shown as the active
                // one. ApproachPosition is the record the page chose to start (the library moves the
                // pointer for its own records, e.g. 261 and 264), so it is bound to nothing.
                ActiveWaypoint = Bind<UIntData>(T.POSITIONPOINTER),
                DigitalInputs = Bind<UIntData>(T.DIGITALINPUTS),
                ApproachPosition = new IntData(),
                HomePosition = Bind<IntData>(T.HOMEPOSITIONDATA),
                StartPosition = Bind<IntData>(T.STARTPOSITIONDATA),
                Next1 = Bind<IntData>(T.DIGINNEXT1),
                Next2 = Bind<IntData>(T.DIGINNEXT2),
                OperationMode = Bind<IntData>(T.BETRIEBSART),
                PositionCachePercentage = _positionCachePercentage,
                ConfigWord224 = Bind<BitmaskData>(T.CONFIGWORD224),
                CurrentPosition = Bind<DoubleData>(T.POSACTUAL),
                MinimumPosition = Bind<DoubleData>(T.SWENDSWITCHMINIMUMH),
                MaximumPosition = Bind<DoubleData>(T.SWENDSWITCHMAXIMUMH),
                IsMoving = _isMoving,
                ProductData = GetProductData(),
            });
        }

        public TestDrive GetTestDrive()
        {
            // The reversion profile is position record ProfileSegments.Reversion.
            var segment = (int)ProfileSegments.Reversion;
            // All three arrays use the position pointer as index and the single record segment, so
            // speed, acceleration and deceleration address the same reversion record.
            return Model(() => new TestDrive
            {
                ConnectionStatus = _connectionStatus,
                PositionSpeed = BindArray<DoubleArrayData, double>(
                    new DoubleArrayWrapper(Bind<UIntData>(T.POSITIONPOINTER), Bind<DoubleData>(T.POSITIONSPEED), segment), T.POSITIONPOINTER, segment),
                PositionAcceleration = BindArray<DoubleArrayData, double>(
                    new DoubleArrayWrapper(Bind<UIntData>(T.POSITIONPOINTER), Bind<DoubleData>(T.POSITIONACCEL), segment), T.POSITIONPOINTER, segment),
                PositionDeceleration = BindArray<DoubleArrayData, double>(
                    new DoubleArrayWrapper(Bind<UIntData>(T.POSITIONPOINTER), Bind<DoubleData>(T.POSITIONDECEL), segment), T.POSITIONPOINTER, segment),
                RevDistance = Bind<DoubleData>(T.REVDISTANCE),
            });
        }

        /// <summary>
        /// Controller series (from the controller type, e.g. "C 3-05" → "C3") and the current motor.
        /// </summary>
        private ProductData GetProductData()
        {
            // Made once and shared by every model that embeds it; its Motor then follows
            // MotorChanged.
            return Model(() =>
            {
                var product = new ProductData();
                RefreshProductData(product);
                _objectService.MotorChanged += (s, motor) => ToModels(() => product.Motor = ToModel(motor));
                return product;
            });
        }

        /// <summary>
        /// The device library starts no movement without the power stage (DIN4) and controller
        /// enable (DIN5) inputs, whatever the controller.
        /// </summary>
        private void RefreshProductData(ProductData product)
        {
            // The controller type, formatted as hexadecimal, is looked up by name. For the name "C
            // 3-05", the split at '-' gives "C 3", and removing spaces gives "C3".
            var type = ControllerTypes.Get(_objectService.GetComObjectValue<int>(T.CONTROLLERTYPE).ToString("X"));
            var controller = new ControllerData { Series = type.Split('-')[0].Replace(" ", ""), RequiresDin4 = true, RequiresDin5 = true };
            var motor = _objectService.GetCurrentMotorData();
            // Values are gathered on the calling thread and assigned together inside ToModels.
            ToModels(() =>
            {
                product.Controller = controller;
                product.Motor = motor != null ? ToModel(motor) : null;
            });
        }

        public Catalogue.MotorData GetCurrentMotor()
        {
            // Read on the caller's thread without Run; it returns null when the library has no
            // current motor.
            var motor = _objectService.GetCurrentMotorData();
            return motor != null ? ToModel(motor) : null;
        }

        private static Catalogue.MotorData ToModel(MotorData motor)
        {
            return new Catalogue.MotorData
            {
                ItemNumber = motor.ProductNumber,
                HasAbsoluteEncoder = motor.HasAbsoluteEncoder,
                DigitalTemperature = motor.DigitalTemperature,
                DigitalTemperatureType = motor.DigitalTemperatureType,
                Direction = motor.Direction,
            };
        }
    }
}
