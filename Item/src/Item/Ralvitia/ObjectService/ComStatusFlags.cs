using System;

namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// Apart from NONE (0), every member is a single bit from 0 to 28, so any combination fits in
    /// an int and stays positive. Test a bit with a mask or HasFlag, not with ==.
    /// </summary>
    [Flags]
    public enum ComStatusFlags
    {
        NONE=0,
        CHANGED=(1<<0),
        WRITE=(1<<1),
        READONLY=(1<<2),
        WRITEONLY=(1<<3),
        NOREAD=(1<<4),
        NOWRITE=(1<<5),
        RESTORE=(1<<6),
        VOLATILE=(1<<7),
        VALID=(1<<8),
        DVALID=(1<<9),
        PARAMCHANGED=(1<<10),
        POINTER=(1<<11),
        READ=(1<<12),
        HASVALUE=(1<<13),
        NOTREADABLE=(1<<14),
        UNITCHANGED=(1<<15),
        MINNOTREADABLE=(1<<16),
        MAXNOTREADABLE=(1<<17),
        /// <summary>
        /// These are two separate bits. Both can be set at once, or neither.
        /// </summary>
        DATASIZEBYTE=(1<<18),
        DATASIZEWORD=(1<<19),
        MINMAXVALID=(1<<20),
        SIGNEDVALUE=(1<<21),
        NOCONVERSION=(1<<22),
        OBSERVERALLOWED=(1<<23),
        CONTROLLERALLOWED=(1<<24),
        ISARRAY=(1<<25),
        ISPART=(1<<26),
        NOTARRIVED=(1<<27),
        ERRORVALID=(1<<28)
    }
}
