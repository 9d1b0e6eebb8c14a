/*
 * Encoder state bits: bit 0 marks validity, bits 16 to 30 name errors and warnings, and bits 1 to
 * 15 have no member.
 */
using System;

namespace Item.Ralvitia.ObjectService
{
    [Flags]
    public enum EncoderStatus
    {
        /// <summary>
        /// Invalid is 0, so HasFlag(Invalid) is true for every value; check for it with == instead.
        /// </summary>
        Invalid = 0,
        VALID = 1 << 0,
        SOME_ERROR = 1 << 16,
        SOME_WARNING = 1 << 17,
        SERIAL_ERRORS = 1 << 18,
        ENCODER_NOT_SUPPORTED = 1 << 19,
        NOT_ALL_PARAMETERS_SAVED = 1 << 20,
        NO_VALID_CHECKSUM = 1 << 21,
        PARAMETERS_INCONSISTENT = 1 << 22,
        EEPROM_NOT_WRITABLE = 1 << 23,
        EEPROM_TOO_SMALL = 1 << 24,
        INTERNAL_ERROR = 1 << 25,
        PARAMETERS_UNKNOWN_VERSION = 1 << 26,
        RUNTIME_ENCODER_ERROR = 1 << 27,
        NO_PARAMETERS_FOUND = 1 << 28,
        OLD_PARAMETERS_FOUND = 1 << 29,
        ALIEN_PARAMETERS_FOUND = 1 << 30,
    }
}
