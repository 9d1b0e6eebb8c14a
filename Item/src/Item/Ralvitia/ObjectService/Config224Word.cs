/*
 * Names each of the 32 bits of a configuration word, bit 0 through bit 31, so a word is built by
 * OR-ing members and read by masking.
 */
using System;

namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// Flags makes ToString list set bits by name, e.g. a value of 3 prints as "MotorNoCommute,
    /// UseActualPosForRemainDist".
    /// </summary>
    [Flags]
    public enum Config224Word
    {
        MotorNoCommute = (1 << 0),
        UseActualPosForRemainDist = (1 << 1),
        CanSwitchTorqueInPos = (1 << 2),
        CanSwitchModeInPos = (1 << 3),
        UseRS485CommOnSerial = (1 << 4),
        CanTipFromDigitalIO = (1 << 5),
        StartedWaypointRouting = (1 << 6),
        RefNoTurnaroundAtLimit = (1 << 7),
        RefAutoAfterPowerEnable = (1 << 8),
        RefDriveToZeroAfterReferencing = (1 << 9),
        RefNoChangeOfDirectionDuringReferencing = (1 << 10),
        RefUseZeropointMarkerFromX2B = (1 << 11),
        RefCheckForTimeout = (1 << 12),
        RefNoRefAfterCalculatingCommute = (1 << 13),
        RefAutoSwitchToPositioning = (1 << 14),
        RefAutoSwitchModeBackAfterReferencing = (1 << 15),
        RefAlternativeLimitDetection = (1 << 16),
        RefFlyingReferencingActive = (1 << 17),
        RefAutoRefPriorWaypointZero = (1 << 18),
        RefNoPositioningWithoutReferencing = (1 << 19),
        AllowLowercaseLetters = (1 << 20),
        ThrowErrorOnRequestIfNotReady = (1 << 21),
        SuppressCamInOnCamChange = (1 << 22),
        ResetTgtReachedTimerOnPositioning = (1 << 23),
        LimitSwitchAutoAckSollwertsperre1 = (1 << 24),
        LimitSwitchAutoAckSollwertsperre2 = (1 << 25),
        SoftwareLimitInAllModes1 = (1 << 26),
        SoftwareLimitInAllModes2 = (1 << 27),
        Reserved1 = (1 << 28),
        Reserved2 = (1 << 29),
        MotorIsAsync1 = (1 << 30),
        /// <summary>
        /// 1 &lt;&lt; 31 sets the sign bit, so the member equals int.MinValue and any word holding
        /// it is negative; test it with a mask, not with a sign check or a greater-than comparison.
        /// </summary>
        MotorIsAsync2 = (1 << 31)
    }
}
