/*
 * Three names over values 0 to 2; OFFLINE and INITCOMPLETE both equal 0.
 */
namespace Item.Ralvitia.ObjectService
{
    public enum ComStatus
    {
        OFFLINE,
        INITCOMPLETE = OFFLINE,
        CONNECTED,
        TRYCONNECTION
    }
}
