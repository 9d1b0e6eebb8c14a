/*
 * Names movement modes and the outcomes a movement can report; both enums count up implicitly from
 * their first value.
 */
namespace TelnoTor
{
    public enum MovementMode
    {
        /// <summary>
        /// NotAus is -1, so NormalStop is 0, MoveForward is 4 and JogForward is 16.
        /// </summary>
        NotAus = -1,
        NormalStop,
        CalibrateMotor,
        CalibrateExtents,
        MoveBackwards,
        MoveForward,
        MoveTorqueBackwards,
        MoveTorqueForward,
        MoveRPMBackwards,
        MoveRPMForward,
        StartPositioning,
        StartReversingProcess,
        StartReferencingProcess,
        NotDocumented,
        CalibrateMotorVoltage,
        CalibrateAngleEncoder,
        JogBackwards,
        JogForward
    }

    public enum MovementStatus
    {
        /// <summary>
        /// OK is 0 and the rest follow, so EXCEPTION is 9.
        /// </summary>
        OK = 0,
        STARTED,
        NORMALEND,
        STOPPED,
        ERROR,
        OFFLINE,
        NOREFERENCE,
        NOENABLE,
        NOSWITCH,
        EXCEPTION
    }
}
