/*
 * Defines the enumerations used by the communication code: operating modes with power-of-two
 * values, transport kinds, parameter categories, and numeric error codes returned when a value is
 * written.
 */
using LanriRen.AFW.Core.Services.Utils;

namespace TelnoTor
{
    public enum BetriebsArt
    {
        ControlledByTorque = 0x04,
        ControlledByRPM = 0x08,
        Positioning = 0x10
    }    

    public enum ComDeviceType
    {
        NO = 0,
        /// <summary>
        /// RS232 is 1 and the later members count up from it, so AUTO is 4.
        /// </summary>
        RS232,
        UDP,
        USB,
        AUTO
    }

    public enum CAT
    {
        NOCATEGORY,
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
        /// <summary>
        /// LASTCAT comes after every category, so its value is 16, one past PROFIBUS.
        /// </summary>
        LASTCAT,

    }

    public enum ComError
    {
        NoWrite_ValueTooSmall = 2,
        NoWrite_ValueTooLarge = 3,
        ValueWritten_ClampedToMinValue = 4,
        ValueWritten_ClampedToMaxValue = 5,
        NoWrite_ValuesOutsideValidRange = 8,
        NoWrite_ValuesTemporaryOutsideValidRange =9, 

        /// <summary>
        /// These codes sit far above the small codes 2 to 9, so the two ranges never overlap.
        /// </summary>
        ComObjectDoesNotExist = 0x40000,
        ComObjectIsReadOnly = 0x50000
    }


}
