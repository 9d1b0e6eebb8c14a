/*
 * Declares the contract for a service that talks to a drive controller. Properties expose
 * connection, movement, error and status state. Methods connect and disconnect, read and write
 * communication objects and position records, send device, movement and resolver commands, set up
 * components, manage subscriptions, load and save parameter files, and download firmware. Events
 * report changes back to callers. The enums give names to the integer codes, bit masks and command
 * values these members exchange. SGlobals holds static fields that are shared across the whole
 * process.
 */
using System;
using System.Collections.Generic;
using Item.Ralvitia.ObjectService.Logger;
using System.Threading.Tasks;

namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// Every event passes the concrete ObjectService as its sender rather than IObjectService.
    /// Handlers are therefore tied to that class, and any other implementation still has to supply
    /// an ObjectService instance when it raises them.
    /// </summary>
    public interface IObjectService
    {
        string Name { get; set; }
        int SerialNumber { get; }
        BetriebsArt BetriebsArt { get; }

        ComDeviceType ComDevice { get; }
        ComStatus ComStatus { get; }
        string ComPort { get; }
        int USBIndex { get; }
        bool IsConnected { get; }

        MovementMode MovementMode { get; }
        MovementStatus MovementStatus { get; }
        List<string> CurrentErrorCodes { get; }
        bool HasError { get; }

        IdentMOKStatus IdentMOKStatus { get; }
        IdentMOKError IdentMOKError { get; }

        /// <summary>
        /// This is a [Flags] word, so test single bits with a mask, for example (RALVITIAStatus
        /// &amp; StatusWord.Reglerfreigabe) != 0, which checks the 4096 bit.
        /// </summary>
        StatusWord RALVITIAStatus { get; }

        event Action<ObjectService> Connected;
        event Action<ObjectService> Disconnected;
        event Action<ObjectService> ConnectStatusChanged;

        event Action<ObjectService, List<SubscriptionDataPoint>> DataHistoryChanged;
        event Action<ObjectService, List<string>> ErrorsReported;

        event Action<ObjectService, ComObject> RegisterChanged;
        event Action<ObjectService, ComObject> RegisterUnitChanged;
        event Action<ObjectService> MovementStatusChanged;
        event Action<ObjectService, TelegramData> TelegramDataSend;

        event Action<ObjectService, GearboxUnitData> GearboxChanged;
        event Action<ObjectService, LinearUnitData> LMUChanged;
        event Action<ObjectService, MotorData> MotorChanged;
        event Action<ObjectService, TempSensorData> TempSensorChanged;
        event Action<ObjectService, LimitSwitchData> LimitSwitchChanged;

        event Action<ObjectService, LogMessageEventArgs> LogMessage;


        /// <summary>
        /// Every parameter has a default, so a bare Connect() selects ComDeviceType.AUTO, the
        /// literal port string "AUTO", USB index 0 and LoadAllComObjects false. C# compiles
        /// optional values into each call site, so callers must be rebuilt before a changed default
        /// reaches them.
        /// </summary>
        void Connect(
            ComDeviceType _comDevice = ComDeviceType.AUTO, 
            string UDP_IPAddress = "192.168.0.82",
            int UDP_Port = 8802,
            string COMPort = "AUTO",
            int USBIndex = 0,
            bool LoadAllComObjects = false);
        void Disconnect();
        /// <summary>
        /// The interface declares Dispose but does not extend IDisposable, so a variable typed as
        /// IObjectService cannot be used in a using statement and must call Dispose explicitly.
        /// </summary>
        void Dispose();
        
        void ClearWarningsAndErrors();
        int GetConnectionErrorValue();

        List<ComObject> GetComObjectList();
        List<PositionInfo> GetPositionDataList();

        ComObject GetComObject(ComObjectType ObjectType);
        string GetComObjectText(ComObjectType ObjectType);
        string GetComObjectUnit(ComObjectType ObjectType);
        object GetComObjectValue(ComObjectType ObjectType);
        /// <summary>
        /// The generic form returns the value as T, while the form above returns a boxed object
        /// that the caller has to cast.
        /// </summary>
        T GetComObjectValue<T>(ComObjectType ObjectType);

        /// <summary>
        /// These overloads add an ObjectIndex and a numeric index to the single-type lookups above,
        /// with the same text, object and generic variants.
        /// </summary>
        string GetComObjectText(ComObjectType ObjectIndex, int index, ComObjectType ObjectType);
        object GetComObjectValue(ComObjectType ObjectIndex, int index, ComObjectType ObjectType);
        T GetComObjectValue<T>(ComObjectType ObjectIndex, int index, ComObjectType ObjectType);

        /// <summary>
        /// Addresses an entry by raw integer index and subindex instead of by ComObjectType, and
        /// returns a plain int.
        /// </summary>
        int GetComObjectValue(int index, int subindex);

        bool WriteComObject(ComObjectType ObjectType, object Value);
        bool WriteComObject(ComObjectType ObjectIndex, int index, ComObjectType ObjectType, object Value);
        /// <summary>
        /// Because this raw form has no ComObject to describe the target, the caller passes
        /// DataSize itself along with the int value.
        /// </summary>
        bool WriteComObject(int index, int subindex, int DataSize, int Value);
        bool WritePositionData(int Index, PositionInfo PositionData);
        PositionInfo ReadPositionData(int Index);
        GearboxUnitData GetCurrentGearboxData();
        LinearUnitData GetCurrentLMUData();
        MotorData GetCurrentMotorData();
        TempSensorData GetCurrentTempSensorData();
        LimitSwitchData GetCurrentLimitSwitchData();

        GearboxUnitData GetGearboxUnitData(int UnitNr);
        LinearUnitData GetLinearUnitData(int UnitNr);
        MotorData GetMotorData(int MotorNr);
        TempSensorData GetTempSensorData(int SensorNr);
        LimitSwitchData GetLimitSwitchData(int SwitchNr);

        List<MotorData> GetMotorList();
        List<TempSensorData> GetTempSensorList();
        List<LinearUnitData> GetLinearUnitList();
        List<GearboxUnitData> GetGearboxList();
        List<LimitSwitchData> GetLimitSwitchList();

        /// <summary>
        /// Reports its outcome as a LogErrorCodes value. The three section switches default to
        /// true, so every section is selected unless a caller turns one off.
        /// </summary>
        LogErrorCodes LoadiMSiMDFile(
            string Filename,
            bool ProductInfo = true,
            bool ControllerSettings = true,
            bool Positions = true);
        LogErrorCodes SaveiMSiMDFile(
            string Filename, int Version = 2);

        void SendDeviceCommandToController(RalvitiaCmd Command);
        void SendMovementCommandToController(MovementMode Movement, double Position = 0, double Speed = 0, double Acceleration = 0);
        void SendMovementStopToController();

        void SendResolverCommand(ResolverCommand cmd);

        void StartReferencing(ReferenceDirection _ReferenceDirection);

        /// <summary>
        /// Combines the separate setters below in one call: it takes all five product numbers plus
        /// both the OverWriteBusSettings switch and the SuppressReset switch, each defaulting to
        /// false.
        /// </summary>
        void SetBasicComponentSetup(
            int GearboxProductNumber, 
            int LinearUnitProductNumber, 
            int MotorProductNumber, 
            int TempSensorProductNumber,
            int LimitSwitchProductNumber,
            bool OverWriteBusSettings = false,
            bool SuppressReset = false);
        void SetNewGearbox(
            int GearboxProductNumber,
            bool OverWriteBusSettings = false);
        void SetNewLinearMotionUnit(
            int LinearUnitProductNumber,
            bool OverWriteBusSettings = false);
        void SetNewMotor(int MotorProductNumber, bool SuppressReset = false);
        void SetNewLimitSwitch(int LimitSwitchProductNumber);
        void ApplySafetyModule(bool SuppressReset = false);
        void DeactivateAllBusSystems();
        void SetClearanceSelector(ReglerFreigabeSelector NewSelector);

        /// <summary>
        /// This is the only member that returns a Task, so callers should await it to see when it
        /// finishes and to receive any exception it throws.
        /// </summary>
        Task SetZeroPoint(double ZeroPointOffset, ReferenceMethod NewRefMethod);
        void WriteCANFactorGroup();

        void Subscribe(List<SubscriptionRequest> RequestedSubscriptions);
        /// <summary>
        /// Unsubscribe is keyed by ComObjectType alone, while Subscribe takes full
        /// SubscriptionRequest objects.
        /// </summary>
        void Unsubscribe(List<ComObjectType> ComObjectList);
        void Subscribe(SubscriptionRequest RequestedSubscription);
        void Unsubscribe(ComObjectType ComObject);

        void SubscribeToTelegram();
        void UnsubscribeFromTelegram();

        int FirmwareDownload(string Filename);
        int FirmwareDownloadControl(int Control);
    }

    /// <summary>
    /// NormalStop and NoMovement both equal 0, so they compare as equal. A switch cannot list both
    /// as separate case labels, and ToString on 0 returns just one of the names. Apart from NotAus
    /// at -1, the values run from 1 to 18 without gaps.
    /// </summary>
    public enum MovementMode
    {
        NotAus = -1,
        NormalStop = 0,
        NoMovement = 0,
        CalibrateMotor = 1,
        CalibrateExtents = 2,
        MoveBackwards = 3,
        MoveForward = 4,
        MoveTorqueBackwards = 5,
        MoveTorqueForward = 6,
        MoveRPMBackwards = 7,
        MoveRPMForward = 8,
        MoveToWaypoint = 9,
        StartReversingProcess = 10,
        StartReferencingProcess = 11,
        NotDocumented = 12,
        CalibrateMotorVoltage = 13,
        CalibrateAngleEncoder = 14,
        JogBackwards = 15,
        JogForward = 16,
        NoDriveReferencing = 17,
        MoveToPosition = 18
    }

    // Enums fuer Bewegungen
    public enum MovementStatus
    {
        /// <summary>
        /// Values run from 0 to 10 without gaps. Casting an int outside that range still succeeds
        /// but matches no name.
        /// </summary>
        OK = 0,
        STARTED = 1,
        NORMALEND = 2,
        STOPPED = 3,
        ERROR = 4,
        OFFLINE = 5,
        NOREFERENCE = 6,
        NOENABLE = 7,
        NOSWITCH = 8,
        EXCEPTION = 9,
        ABORTED = 10
    };

    /// <summary>
    /// This 32-bit mask names every bit, and Reserved22 is the sign bit, which is why it appears as
    /// -2147483648.
    /// </summary>
    [Flags]
    public enum PositionModeConfig5A3
    {
        /// <summary>
        /// OperatingMode1 to 3 occupy bits 0 to 2 and are read together as (value &amp; 7). For
        /// example, OperatingMode1 | OperatingMode3 gives 5.
        /// </summary>
        OperatingMode1 = 1,
        OperatingMode2 = 2,
        OperatingMode3 = 4,
        Reserved1 = 8,
        TorqueParameterMode1 = 16,
        TorqueParameterMode2 = 32,
        TorqueParameterMode3 = 64,
        Reserved2 = 128,
        TargetReachedCriteria1 = 256,
        TargetReachedCriteria2 = 512,
        TargetReachedCriteria3 = 1024,
        Reserved6 = 2048,
        Reserved7 = 4096,
        Reserved8 = 8192,
        Reserved9 = 16384,
        Reserved10 = 32768,
        CourseEndsAfterThisSet = 65536,
        SwitchNextAfterTime = 131072,
        WaypointInactive = 262144,
        Reserved11 = 524288,
        Reserved12 = 1048576,
        Reserved13 = 2097152,
        Reserved14 = 4194304,
        Reserved15 = 8388608,
        Reserved16 = 16777216,
        Reserved17 = 33554432,
        Reserved18 = 67108864,
        Reserved19 = 134217728,
        SetDigitalOutWhenThisActive = 268435456, 
        Reserved20 = 536870912, 
        Reserved21 = 1073741824, 
        Reserved22 = -2147483648 
    }

    /// <summary>
    /// All 32 bits are named, and Reserved8 is the sign bit. TargetPositionSource1 to 4 sit in bits
    /// 16 to 19, so (value &gt;&gt; 16) &amp; 0xF extracts them as one number.
    /// </summary>
    [Flags]
    public enum PositionModeConfig590
    {
        StartPositioningMode1 = 1,
        StartPositioningMode2 = 2,
        StartWPPositioningMode1 = 4,
        StartWPPositioningMode2 = 8,
        StartWPPositioningMode3 = 16,
        CantStopAfterSet = 32,
        PositioningType1 = 64,
        PositioningType2 = 128,
        TurnDirection1 = 256,
        TurnDirection2 = 512,
        SynchronizationFlyingSawOn = 1024,
        AutoStopOn = 2048,
        TargetSWEndswitch = 4096,
        ReservedProfileSpeed = 8192,
        NoChangeOfDirection = 16384,
        CanDriveOverLimitswitch = 32768,
        TargetPositionSource1 = 65536,
        TargetPositionSource2 = 131072,
        TargetPositionSource3 = 262144,
        TargetPositionSource4 = 524288,
        Reserved1 = 1048576,
        Reserved2 = 2097152,
        Reserved3 = 4194304,
        CalculateJerkfreeOnStart = 8388608,
        PositioningNeverEnds = 16777216,
        ClampToLimitSwitches = 33554432,
        DisablePositioningErrorCheck = 67108864,
        Reserved4 = 134217728,
        Reserved5 = 268435456,
        IsSamplingSynchronously = 536870912,
        Reserved7 = 1073741824,
        Reserved8 = -2147483648
    }

    /// <summary>
    /// A 16-bit control word with every bit named. For example, EnableOperation | ActivateMovement
    /// gives 8 + 64 = 72.
    /// </summary>
    [Flags]
    public enum ProfibusControlWord
    {
        OFF1 = 1,
        CoastStop = 2,
        QuickStop = 4,
        EnableOperation = 8,
        AbortMoveCommand = 16,
        IntermediateStop = 32,
        ActivateMovement = 64,
        AckErrors = 128,
        Tip1Activate = 256, 
        Tip2Activate = 512, 
        ControlBySPS = 1024, 
        StartReferencing = 2048, 
        AbsolutePositioning = 4096, 
        AbortPositioning = 8192, 
        Reserved1 = 16384, 
        Reserved2 = 32768 
    }

    /// <summary>
    /// A 16-bit status word. Test a bit with a mask, for example (word &amp;
    /// ProfibusStatusWord.TargetReached) != 0 checks 1024.
    /// </summary>
    [Flags]
    public enum ProfibusStatusWord
    {
        ReadySwitchOn = 1,
        ReadyOperate = 2,
        OperationEnabled = 4,
        HasErrors = 8,
        OFF2 = 16,
        OFF3 = 32,
        SwitchingOnInhibited = 64,
        HasWarnings = 128,
        PositionInTolerances = 256,
        ControlledBySPS = 512,
        TargetReached = 1024,
        ReferenceValid = 2048,
        TraversingTaskAck = 4096,
        MotorStopped = 8192,
        Reserved1 = 16384,
        Reserved2 = 32768
    }

    /// <summary>
    /// Bits 0 to 22 are named, with bits 5 and 15 marked reserved. Any higher bit in a received
    /// value has no name and prints as part of the number.
    /// </summary>
    [Flags]
    public enum StatusWord
    {
        Betriebsbereit = 1,
        EndstufeAktiv = 2,
        ZwischenkreisGeladen = 4,
        IstPositionErreicht = 8,
        IstDrehzahlErreicht = 16,
        Reserviert = 32,
        MotorLimit = 64,
        BremsLimit = 128,
        NegEndschalterAktiv = 256,
        PosEndschalterAktiv = 512,
        Schleppfehler = 1024,
        ReferenceFahrtAktiv = 2048,
        Reglerfreigabe = 4096,
        DigitaleReglerfreigabe = 8192,
        PFCLimit = 16384,
        Reserviert2 = 32768,
        NegRPMLocked = 65536,
        PosRPMLocked = 131072,
        ReferenceIsValid = 262144,
        EinrichtbetriebAktiv = 524288,
        KommutierlageGueltig = 1048576,
        ZustandHALTaktiv = 2097152,
        ReferenzfahrtBeendet = 4194304
    }

    /// <summary>
    /// Apart from SHUTDOWN_SERIAL at 0, every value is a single bit. The enum is not marked
    /// [Flags], so a bitwise combination prints as a number instead of as names.
    /// </summary>
    public enum ResolverCommand
    {
        SHUTDOWN_SERIAL = 0, 
        LOAD_PARAMETERS_AND_INIT_POS = 1, 
        SAVE_PARAMETERS = 2, 
        UNKNOWN1 = 4, 
        UNKNOWN2 = 8, 
        SET_POSITION_OFFSET_AND_SAVE_PARAMETERS = 0x10, 
        UNKNOWN3 = 0x20, 
        UNKNOWN4 = 0x40, 
        UNKNOWN5 = 0x80, 
        START_DATA_TRANSFER = 256, 
        FORMAT_RESOLVER_MEMORY = 512
    };

    // Enums fuer RALVITIA
    public enum RalvitiaCmd
    {
        /// <summary>
        /// These values are implicit, numbered 0 to 8 in declaration order, so reordering or
        /// inserting members changes the numbers behind them.
        /// </summary>
        DeviceReset, 
        SaveData, 
        DeviceSetFactoryValuesAndReset, 
        SendAllValuesToController, 
        ReadAllValuesFromController, 
        RestoreTempObjectsAndDisconnect, 
        DeviceSetFactoryValuesWithoutCommParas,
        EnableController,
        DisableController
    };

    public enum ReferenceDirection
    {
        CURRENTLY_SET = 0,
        POSITIVE = 1,
        NEGATIVE = 2,
        NO_MOVEMENT = 3
    };

    public enum ReferenceMethod
    {
        /// <summary>
        /// The values are sparse and include negatives, so they cannot index an array. Each
        /// LimitStop value is the negative of its EndSwitch counterpart: -18/18, -17/17, -2/2 and
        /// -1/1.
        /// </summary>
        LimitStopPos = -18,
        LimitStopNeg = -17,
        LimitStopZeroPulsePos = -2,
        LimitStopZeroPulseNeg = -1,
        EndSwitchPos = 18,
        EndSwitchNeg = 17,
        EndSwitchZeroPulsePos = 2,
        EndSwitchZeroPulseNeg = 1,
        RefSwitchPos = 23,
        RefSwitchNeg = 27,
        RefSwitchZeroPulsePos = 7,
        RefSwitchZeroPulseNeg = 11,
        NoDrive = 34
    };

    public enum SyncModus
    {
        /// <summary>
        /// There is no member for 2, so casting 2 gives an unnamed value.
        /// </summary>
        OFF = 0,
        ON = 1,
        FLYINGSAW = 3
    };

    public enum ReglerFreigabeSelector
    {
        /// <summary>
        /// DIN5 alone is 0, and each combined selector follows in order up to 6.
        /// </summary>
        DIN5 = 0, 
        DIN5AndPC = 1, 
        DIN5AndCAN = 2, 
        DIN5AndProfibus = 3, 
        DIN5AndSercos = 4, 
        DIN5AndDeviceNet = 5, 
        DIN5AndEthernet = 6
    };

    public enum ReglerFreigabe
    {
        /// <summary>
        /// Hex and decimal literals are mixed. JogBackwards at 40 is 0x28 and
        /// StopPositioningNoBrake at 41 is 0x29, which continue on from JogForward at 0x27.
        /// </summary>
        Enabled = 1, 
        Disabled = 2, 
        ShutdownLastStage = 3, 
        Reset = 4, 
        BlockLastStage = 8, 
        UnblockLastStage = 9, 
        AutomaticOffsetSync = 0x11, 
        DeleteCommute = 0x12, 
        StartPositioning = 0x21, 
        StartReferencing = 0x22, 
        StartReversing = 0x23, 
        StopReversing = 0x24, 
        StopPositioning = 0x25, 
        StopReferencing = 0x26, 
        JogForward = 0x27, 
        JogBackwards = 40, 
        StopPositioningNoBrake = 41, 
        DisplayHelloWorld = 0x41
    };

    /// <summary>
    /// These are mutable static fields shared by all code in the process. App starts as null.
    /// KOList and PositionData have no initializer and stay null until some code assigns them.
    /// FeedConstant starts at 0.0.
    /// </summary>
    public static class SGlobals
    {
        public static ObjectService App = null;
        public static Dictionary<ComObjectType, ComObject> KOList;
        public static Dictionary<int, PositionInfo> PositionData;
        public static double FeedConstant;
    }

    public enum X10Modus
    {
        QuadratureEvaluation = 0,
        PulseDirection = 1,
        ForwardBackwardCounter = 2
    }

    public enum LimitSwitchType
    {
        Closer = 0,
        Opener = 1
    }

    /// <summary>
    /// These values share bits. ProfiNet 0x0260 and EtherCat 0x0240 both contain 0x0200, so
    /// HasFlag(ProfiBus) is true for all three. Compare module types with == instead.
    /// </summary>
    [Flags]
    public enum TechModuleType
    {
        None = 0x0000,
        /// <summary>
        /// Empty sets all 16 low bits, so it also contains every module value above.
        /// </summary>
        Empty = 0xFFFF,

        ProfiBus = 0x0200,
        EtherCat = 0x0240,
        ProfiNet = 0x0260,
    }


    public enum RegisterType
    {
        None,
        Controller,
        CAN,
        Profibus
    }

    public enum LogErrorCodes
    {
        /// <summary>
        /// These values are implicit and start with OK at 0. Inserting a member shifts the numbers
        /// of every member after it.
        /// </summary>
        OK,
        NotConnected,
        NoPowerOrNotEnabled,
        ControllerErrorsPresent,
        NoReferencePosition,
        ControllerNotEnabled,
        IMD_IMS_Write_UnableToWrite,
        IMD_IMS_Write_UnsupportedVersion,
        IMD_IMS_Read_UnsupportedVersion,
        IMD_IMS_Read_BadFormat,
        IMD_IMS_Read_VersionNotDetected,
        MIN_MAX_Write_UnableToWrite,
        MIN_MAX_Read_BadFormat,
        ProductData_Read_BadFormat,
        NoWrite_ConnectionFailed,
        NoWrite_ErrorReturned,
        NoWrite_UnknownError,
        NoRead_ConnectionFailed,
        NoRead_ErrorReturned,
        NoRead_UnknownError,
        SDOWriteException,
        KOWriteException,
        SDOReadException,
        KOReadException,
        InvalidHexConversion,
        MovementAbortedForException,
        SaveParamsCompleted,
        SaveParamsFailed,
        DeviceResetCompleted,
        DeviceToFactorySettingsCompleted,
        ConnectionAttempt,
        ConnectionAttemptFailed,
        ConnectionLastTryFailed,
        MinMaxReadCompleted,
        MinMaxReadFailure,
        ReadCompleted,
        WriteCompleted,

        MovementCommand,
        ControllerCommand,
        ResolverCommand,

        TelegramReadException,
        TelegramNoSerialDevice,

        MessfahrtTimeout,
        CommandTimeout,
        CommandFailed
    };

    public enum TransmissionPosition
    {
        /// <summary>
        /// Each member here maps to a TransmissionPositions flag of 1 shifted left by its value.
        /// For example, TopLeft 1 becomes 2 and SliderBottom 8 becomes 256. A direct cast between
        /// the two enums does not give that mapping.
        /// </summary>
        None = 0,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Left,
        Right,
        SliderTop,
        SliderBottom,
    }

    [Flags]
    public enum TransmissionPositions
    {
        None = 0,
        TopLeft = 2,
        TopRight = 4,
        BottomLeft = 8,
        BottomRight = 16,
        Left = 32,
        Right = 64,
        SliderTop = 128,
        SliderBottom = 256
    }

    public enum IdentMOKError
    {
        /// <summary>
        /// Codes step by 0x100 and keep the low byte zero. The enum is not a flag set: 0x300 equals
        /// 0x100 | 0x200, so combining codes produces a different code.
        /// </summary>
        NoError = 0x000,
        UserCanceled = 0x100,
        ServoError = 0x200,

        LockBitsSet = 0x300, 
        MasterSlaveNotSupported = 0x400, 
        DualEncoderNotSupported = 0x500, 
        Reserved = 0x600, 
        MOTID_IError = 0x700, 
        PowerNotEnabled = 0x800,
        AxisMoveTimeout = 0x900,
        MOTID_WError = 0xA00,
        SuddenDrop = 0xB00,
        WrongMoveDirection = 0xC00,
        AxisBlockedBoth = 0xD00,
        AxisBlockedPos = 0xE00,
        AxisBlockedNeg = 0xF00,
        InternalSequenceError = 0x1000,
        NoServoStandstill = 0x1100,
        NoDriveControl = 0x1200,

        DiracNoData = 0x1300,
        DiracCorruptPos = 0x1400,
        DiracCorruptNeg = 0x1500,
        DiracAreaTooBigPos = 0x1600,
        DiracAreaTooBigNeg = 0x1700,
        DiracDriveUnstablePos = 0x1800,
        DiracDriveUnstableNeg = 0x1900,

        NoBetterParaFound = 0x2000,
        NoIntersection = 0x2100,
        TooManyIntersections = 0x2200,
        OvershootTooBig = 0x2300,
        RPMTooHigh = 0x2400,
        RiseTimeTooSmall = 0x2500,
        RiseTimeTooBig = 0x2600,
        SettlingTimeTooBig = 0x2700,
        GainTooManyRetries = 0x2800,
        TimeTooManyRetries = 0x2900,
        NoAxisFound = 0x2A00,

        UZKWasUnloaded = 0x3000,
        PowerWasDisabled = 0x3100,
        ControlWasDisabled = 0x3200,

        InitUZKNotLoaded = 0x4000,
        InitDin4NotSet = 0x4100,
        InitDin5NotSet = 0x4200
    };

    [Flags]
    public enum IdentMOKStatus
    {
        /// <summary>
        /// IdleNoError is 0, so HasFlag(IdleNoError) is true for every value. Test for idle with ==
        /// 0.
        /// </summary>
        IdleNoError = 0x00,
        IdentRunning = 0x01,
        IdentSuccess = 0x02,

        MOKStartedWith0x11 = 0x04,
        MOKStartedWith0x12 = 0x08,
        MOKRunning = 0x10,

        SpeedGovernorOptimizerRunning = 0x20
    }

    // Enums fuer XML Verarbeitung

    public enum XMLCategory
    {
        /// <summary>
        /// Values run from NOCATEGORY at 0 to PROFIBUS at 15, and LASTCAT at 16 comes after every
        /// real category.
        /// </summary>
        NOCATEGORY = 0,
        ORDERINFO,
        COMMPARAMETERS,
        APPLICATIONPARAMETERS,
        SAFETYPARAMETERS,
        DEVICEPARAMETERS,
        IOCONFIGURATION,
        CONTROLLERPARAMETERS,
        RAMPPARAMETERS,
        POSITIONING,
        REFERENCE,
        SIGNALS,
        ERRORMANAGEMENT,
        MOTORIDENT,
        CANOPEN,
        PROFIBUS,
        LASTCAT
    }
}
