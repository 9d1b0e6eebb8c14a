/*
 * Lists unit kinds; only NONE is set explicitly, so the rest count up from it: TIME is 1,
 * IPADDRESS is 28.
 */
namespace TelnoTor
{
    public enum ComUnitType
    {
        /// <summary>
        /// Inserting a member anywhere shifts every later value.
        /// </summary>
        NONE = 0x00,
        TIME,
        POS,
        POSMM,
        SPEED,
        SPEEDRPM,
        ACCEL,
        CURRENT,
        TORQUE,
        TORQUESCALE,
        TORQUECONSTANT,
        FEEDCONSTANT,
        TORQUECHANGE,
        POWER,
        VOLT,
        TEMP,
        ROTORANGLE,
        PERCENT,
        RESISTANCE,
        STRING,
        GAIN,
        SPEEDMMS,
        CURRENTEFF,
        POSL,
        POSH,
        ROTORANGLE1000,
        FACTOR,
        TORQUEFEEDFORWARD,
        IPADDRESS,
    }

};
