/*
 * Two file kinds, iMD as 0 and iMS as 1.
 */
namespace Item.Ralvitia.ObjectService
{
    public enum FileType
    {
        iMD,
        iMS
    }
}
