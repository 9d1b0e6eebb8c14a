using System;

namespace TelnoTor
{
    /// <summary>
    /// Several bits can be set together; IdleNoError is zero, so it means no bits are set.
    /// </summary>
    [Flags]
    public enum IdentMOKStatus
    {
        IdleNoError = 0,		//automatically set if IDRunning is 0 and no error occured
        IdentRunning = 0x0001,
        IdentSuccess = 0x0002,
        MOKStartedWith0x11 = 0x0004,
        MOKStartedWith0x12 = 0x0008,
        MOKRunning = 0x0010,
        SpeedGovernorOptimizerRunning = 0x0020
    }

}
