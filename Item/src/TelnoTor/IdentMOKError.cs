/*
 * Error codes for the ident and MOK runs, each stepped by 0x100 so the low byte is always zero.
 */
namespace TelnoTor
{
    /// <summary>
    /// Not marked Flags, so a value is meant as one code rather than a combination, and ToString of
    /// an undefined code gives just the number.
    /// </summary>
    public enum IdentMOKError
    {
        NoError = 0x00000,
        UserCanceled = 0x00100,
        ServoError = 0x00200,
        LockBitsSet = 0x00300,

        MasterSlaveNotSupported = 0x00400,
        DualEncoderNotSupported = 0x00500,
        Reserved = 0x00600,
        MOTID_IError = 0x00700,

        PowerNotEnabled = 0x00800,
        AxisMoveTimeout = 0x00900,
        MOTID_WError = 0x00A00,
        SuddenDrop = 0x00B00,

        WrongMoveDirection = 0x00C00,
        AxisBlockedBoth = 0x00D00,
        AxisBlockedPos = 0x00E00,
        AxisBlockedNeg = 0x00F00,

        /// <summary>
        /// Codes jump here from 0x00F00 to 0x01000, and later to 0x02000, 0x03000 and 0x04000,
        /// leaving gaps such as 0x02B00 to 0x02F00 with no name.
        /// </summary>
        InternalSequenceError = 0x01000,
        NoServoStandstill = 0x01100,
        NoDriveControl = 0x01200,
        DiracNoData = 0x01300,

        DiracCorruptPos = 0x01400,
        DiracCorruptNeg = 0x01500,
        DiracAreaTooBigPos = 0x01600,
        DiracAreaTooBigNeg = 0x01700,

        DiracDriveUnstablePos = 0x01800,
        DiracDriveUnstableNeg = 0x01900,

        NoBetterParaFound = 0x02000,
        NoIntersection = 0x02100,
        TooManyIntersections = 0x02200,
        OvershootTooBig = 0x02300,

        RPMTooHigh = 0x02400,
        RiseTimeTooSmall = 0x02500,
        RiseTimeTooBig = 0x02600,
        SettlingTimeTooBig = 0x02700,

        GainTooManyRetries = 0x02800,
        TimeTooManyRetries = 0x02900,

        /// <summary>
        /// NoAxisFound continues the 0x02x00 block directly after TimeTooManyRetries at 0x02900.
        /// </summary>
        NoAxisFound = 0x02A00,

        UZKWasUnloaded = 0x03000,
        PowerWasDisabled = 0x03100,
        ControlWasDisabled = 0x03200,

        /// <summary>
        /// The 0x04x00 codes are the highest defined, so any value above 0x04200 has no name.
        /// </summary>
        InitUZKNotLoaded = 0x04000,
        InitDin4NotSet = 0x04100,
        InitDin5NotSet = 0x04200,
    }

}
