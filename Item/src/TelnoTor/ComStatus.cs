/*
 * Defines a three-state connection status and a set of object flags, each taking its own bit so
 * several can be combined with bitwise OR.
 */
using System;

namespace TelnoTor
{
    public enum ComStatus
    {
        /// <summary>
        /// OFFLINE is 0, so it is also the default value of any ComStatus field that is never
        /// assigned.
        /// </summary>
        OFFLINE = 0,
        CONNECTED = 1,
        TRYCONNECTION = 2
    };

    /// <summary>
    /// With Flags, ToString of a combined value lists names, so READ | VALID (0x1100) prints both
    /// names.
    /// </summary>
    [Flags]
    public enum ComStatusFlags
    {
        CHANGED = 1,
        WRITE = 2,
        READONLY = 4,
        WRITEONLY = 8,
        NOREAD = 16,
        NOWRITE = 32,
        RESTORE = 0x40,
        VOLATILE = 0x80,
        VALID = 0x100,
        DVALID = 0x200,
        PARAMCHANGED = 0x400,
        POINTER = 0x800,
        READ = 0x1000,
        HASVALUE = 0x2000,
        NOTREADABLE = 0x4000,
        UNITCHANGED = 0x8000,
        /// <summary>
        /// From here on the values exceed 16 bits, so a combination needs a full 32-bit int.
        /// </summary>
        MINNOTREADABLE = 0x00010000,
        MAXNOTREADABLE = 0x00020000,
        DATASIZEBYTE = 0x00040000,
        DATASIZEWORD = 0x00080000,
        MINMAXVALID = 0x00100000,
        SIGNEDVALUE = 0x00200000,
        NOCONVERSION = 0x00400000
    }
}
