/*
 * Defines connection states with fixed integer values, where zero means offline.
 */
namespace TelnoTor
{
    public enum COMSTATUS
    {
        OFFLINE = 0,

        CONNECTED = 1,

        TRYCONNECTION = 2
    }
}
