/*
 * Unit kinds numbered 0 to 28 in declaration order, with PURE as a second name for NONE.
 */
namespace Item.Ralvitia.ObjectService
{
    public enum ComUnitType
    {
        NONE,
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
        /// <summary>
        /// PURE takes NONE's value, 0, not 29, so ToString of 0 may print either name.
        /// </summary>
        PURE = NONE
    }
}
