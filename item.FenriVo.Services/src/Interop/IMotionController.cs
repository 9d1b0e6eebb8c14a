/*
 * Defines the shared vocabulary of the motion-controller layer. Two small argument classes each
 * carry one value, a ControllerAction or an Exception. Each value is set once in the constructor
 * and is read-only afterwards. The enums give fixed integer codes for axes, transports, connection
 * state, error reactions, commands, movement modes and results, referencing methods, enable
 * requests and status bits. ErrorAction and StatusWord hold single-bit values meant to be
 * combined. The other enums are plain selectors.
 */
using System;

namespace item.FenriVo.Interop
{
    /// <summary>
    /// Carries one ControllerAction. Action has a private setter, so only the constructor assigns
    /// it. The class does not derive from System.EventArgs.
    /// </summary>
    public class ActionEventArgs
    {
        public ControllerAction Action { get; private set; }

        public ActionEventArgs(ControllerAction action)
        {
            this.Action = action;
        }
    }

    /// <summary>
    /// Wraps one Exception. The constructor stores its argument unchecked, so Error is null if null
    /// was passed.
    /// </summary>
    public class ErrorEventArgs
    {
        public Exception Error { get; private set; }

        public ErrorEventArgs(Exception error)
        {
            this.Error = error;
        }
    }
}

namespace item.FenriVo.Services
{
    /// <summary>
    /// Unknown is zero, so an unassigned AxisType field defaults to it.
    /// </summary>
    public enum AxisType
    {
        Unknown = 0,
        X_Axis = 1,
        Y_Axis = 2,
        Z_Axis = 3,
        A_Rotation = 4,
        B_Rotation = 5,
        C_Rotation = 6,
    }

    /// <summary>
    /// NO is zero and therefore the default value of an unset transport choice.
    /// </summary>
    public enum ComDeviceType
    {
        NO = 0,
        RS232 = 1,
        UDP = 2,
        USB = 3,
        AUTO = 4,
    }

    /// <summary>
    /// OFFLINE is zero, so a default ComStatus reads as offline.
    /// </summary>
    public enum ComStatus
    {
        OFFLINE = 0,
        CONNECTED = 1,
        TRYCONNECTION = 2
    }

    /// <summary>
    /// Nonzero members are distinct powers of two, so they can be combined with bitwise OR, for
    /// example BufferEntry | Warning = 5. The enum has no Flags attribute, so ToString on such a
    /// combination prints the number.
    /// </summary>
    public enum ErrorAction
    {
        NoAction = 0,
        BufferEntry = 1,
        Warning = 4,
        DisableController = 16, // 0x00000010
        StopMaximalCurrent = 64, // 0x00000040
        DisablePowerStage = 128, // 0x00000080
    }

    public enum FsmType
    {
        None = 0,
        STO = 18448, // 0x00004810
        MOV = 18480, // 0x00004830
        FBA = 18687, // 0x000048FF
    }

    /// <summary>
    /// Members run from 0 to 12 without gaps, so DeviceReset is also the default value of an unset
    /// command.
    /// </summary>
    public enum RalvitiaCmd
    {
        DeviceReset = 0,
        SaveData = 1,
        DeviceSetFactoryValuesAndReset = 2,
        SendAllValuesToController = 3,
        RestoreTempObjectsAndDisconnect = 4,
        SendMotorAndTemperatureToController = 5,
        SendLREAndTransmission = 6,
        DeviceSetFactoryValuesWithoutCommParas = 7,
        ClearAllErrors = 8,
        SendCANFactorGroupToController = 9,
        SendProfibusFactorGroupToController = 10,
        EnableController = 11,
        DisableController = 12,
    }

    /// <summary>
    /// Closer is zero, so default(LimitSwitchType) is Closer, not None. None has to be assigned
    /// explicitly.
    /// </summary>
    public enum LimitSwitchType
    {
        None = 2,
        Closer = 0,
        Opener = 1,
    }

    /// <summary>
    /// NotAus is the only negative member. NormalStop is zero and therefore the default mode.
    /// </summary>
    public enum MovementMode
    {
        NotAus = -1,
        NormalStop = 0,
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
        MoveToPosition = 18,
    }

    /// <summary>
    /// OK is zero and the default. Members run without gaps from 0 to 9.
    /// </summary>
    public enum MovementStatus
    {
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
    }

    /// <summary>
    /// No member is zero, so default(ReferenceMethod) is an unnamed value. Each LimitStop member is
    /// the negation of the matching EndSwitch member, for example LimitStopPos -18 against
    /// EndSwitchPos 18.
    /// </summary>
    public enum ReferenceMethod
    {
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
        NoDrive = 34,
    }

    /// <summary>
    /// No member is zero, so an unassigned field holds a value outside the named set, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum ReglerFreigabe
    {
        Enabled = 1,
        Disabled = 2,
        ShutdownLastStage = 3,
        StartPositioning = 33,
        StartReferencing = 34,
        StartReversing = 35,
        StopReversing = 36,
        StopPositioning = 37,
        StopReferencing = 38,
        JogForward = 39,
        JogBackwards = 40,
    }

    /// <summary>
    /// DIN5 is zero and the default. Values are not contiguous: 7 is skipped and the Only members
    /// start at 17.
    /// </summary>
    public enum ReglerFreigabeSelector
    {
        DIN5 = 0,
        DIN5AndPC = 1,
        DIN5AndCAN = 2,
        DIN5AndProfibus = 3,
        DIN5AndSercos = 4,
        DIN5AndDeviceNet = 5,
        DIN5AndEthernet = 6,
        DIN5AndEtherCAT = 8,
        OnlyPC = 17,
        OnlyCAN = 18,
        OnlyProfibus = 19,
        OnlyEtherCAT = 24,
    }

    /// <summary>
    /// Each member is a single bit from 1 up to 4194304, so one raw status word can hold several of
    /// them at once. Test one with (value &amp; (int)StatusWord.Reglerfreigabe) != 0. For example,
    /// 4098 contains both Reglerfreigabe 4096 and EndstufeAktiv 2.
    /// </summary>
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
        ReferenzfahrtBeendet = 4194304,
    }

    /// <summary>
    /// No member has the value 2, so the numbers jump from ON to FLYINGSAW.
    /// </summary>
    public enum SyncModus
    {
        OFF = 0,
        ON = 1,
        FLYINGSAW = 3,
    }

    /// <summary>
    /// None is zero and the default. Members are declared out of numeric order, so comparisons
    /// between them follow the numbers, not the declaration order.
    /// </summary>
    public enum TechModuleType
    {
        None = 0,
        Empty = 65535,
        ProfiBus = 512,
        ProfiNet = 608,
        EtherCat = 576,
    }

    /// <summary>
    /// QuadratureEvaluation is zero and therefore the default mode.
    /// </summary>
    public enum X10Modus
    {
        QuadratureEvaluation = 0,
        PulseDirection = 1,
        ForwardBackwardCounter = 2,
    }
}
