/*
 * Reads, sets and clears one bit of a 32-bit integer; an index outside 0 to 31 yields false or the
 * unchanged value.
 */
using System;

namespace Item.Ralvitia.ObjectService
{
    public static class Bit
    {
        public static bool IsSet(Int32 value, Int32 bit)
        {
            if (bit < 0 || bit > 31)
            {
                return false;
            }
            else
            {
                // Compared with != 0 because bit 31 gives a negative mask, so a > 0 test would
                // miss it.
                return (value & (1 << bit)) != 0;
            }
        }

        public static Int32 Set(Int32 value, Int32 bit)
        {
            if (bit < 0 || bit > 31)
            {
                return value;
            }
            else
            {
                return value | (1 << bit);
            }
        }

        public static Int32 Unset(Int32 value, Int32 bit)
        {
            if (bit < 0 || bit > 31)
            {
                return value;
            }
            else
            {
                // Example: value 7, bit 1 gives 7 & ~2 = 5.
                return value & ~(1 << bit);
            }
        }
    }
}
