/*
 * Connection kinds numbered 0 to 4; NO and NONE share value 0.
 */
namespace Item.Ralvitia.ObjectService
{
    public enum ComDeviceType
    {
        NO,
        NONE = NO,
        RS232,
        UDP,
        USB,
        AUTO
    }
}
