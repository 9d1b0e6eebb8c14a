/*
 * Names result codes for writes and object lookups; values are explicit and not contiguous, so 6
 * and 7 have no member.
 */
namespace Item.Ralvitia.ObjectService
{
    public enum ComError
    {
        NoWrite_ValueTooSmall  =2,
        NoWrite_ValueTooLarge=3,
        ValueWritten_ClampedToMinValue=4,
        ValueWritten_ClampedToMaxValue=5,
        NoWrite_ValuesOutsideValidRange=8,
        NoWrite_ValuesTemporaryOutsideValidRange=9,
        ComObjectDoesNotExist = 262144,
        ComObjectIsReadOnly = 327680
    }
}
