/*
 * Names scattered bits of a second configuration word; bit 5 and bits 10 to 15 have no member, so
 * those values print as numbers.
 */
using System;

namespace Item.Ralvitia.ObjectService
{
    [Flags]
    public enum Config225Word
    {
        AmplifyCurveDiscs = (1 << 0),
        NoValidityChangeOnRefMethodChange = (1 << 1),
        HigherBrakeRampWins = (1 << 2),
        CompleteEmergencyBrakeBeforeDisabling = (1 << 3),
        AllowModeChangeOnEndswitch = (1 << 4),
        NoRemainDistAtZero = (1 << 6),
        SaveAbsolutePosition = (1 << 7),
        IgnoreEEPROMParameters = (1 << 8),
        IgnorePLLOffCommand = (1 << 9),
        Activate8ChannelOszi = (1 << 16)
    }
}
