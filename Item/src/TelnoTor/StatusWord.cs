/*
 * Gives each status bit its own power-of-two value, from 0x0001 up to 0x00400000, so one bit is
 * tested with (word & (int)StatusWord.X) != 0.
 */
namespace TelnoTor
{
    /// <summary>
    /// Without Flags, ToString of a combined value gives only the number, so 0x0003 prints as 3.
    /// </summary>
    public enum StatusWord
    {
        Betriebsbereit = 0x0001,
        EndstufeAktiv = 0x0002,
        ZwischenkreisGeladen = 0x0004,
        IstPositionErreicht = 0x0008,
        IstDrehzahlErreicht = 0x0010,
        Reserviert = 0x0020,
        MotorLimit = 0x0040,
        BremsLimit = 0x0080,
        NegEndschalterAktiv = 0x0100,
        PosEndschalterAktiv = 0x0200,
        Schleppfehler = 0x0400,
        ReferenceFahrtAktiv = 0x0800,
        Reglerfreigabe = 0x1000,
        DigitaleReglerfreigabe = 0x2000,
        PFCLimit = 0x4000,
        Reserviert2 = 0x8000,
        /// <summary>
        /// Bits from 0x00010000 upward lie beyond 16 bits, so the full word needs a 32-bit value.
        /// </summary>
        NegRPMLocked = 0x00010000,
        PosRPMLocked = 0x00020000,
        ReferenceIsValid = 0x00040000,
        EinrichtbetriebAktiv = 0x00080000,
        KommutierlageGueltig = 0x00100000,
        ZustandHALTaktiv = 0x00200000,
        ReferenzfahrtBeendet = 0x00400000
    }

}
