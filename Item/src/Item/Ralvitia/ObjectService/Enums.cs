/*
 * Defines the axis kinds, three operating modes with fixed values 4, 8 and 16, and three
 * auto-parameter steps numbered 0 to 2 by default.
 */
using System.IO.Ports;
using Item.Ralvitia.ObjectService.Logger;

namespace Item.Ralvitia.ObjectService
{
    public enum AxisType
    {
        Unknown = 0,
        X_Axis,
        Y_Axis,
        Z_Axis,
        A_Rotation,
        B_Rotation,
        C_Rotation
    }

    // Enums: Collection of constant values
    public enum BetriebsArt
    {
        ControlledByTorque = 4,
        ControlledByRPM = 8,
        Positioning = 16
    };

    public enum AutoParam2C8
    {
        STOP_AUTO_PARAM,
        MOTOR_ID_I,
        MOTOR_ID_W
    };
}
