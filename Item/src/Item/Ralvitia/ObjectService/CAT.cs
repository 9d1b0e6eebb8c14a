/*
 * Internal category list numbered from 0 in declaration order, NOCATEGORY first and LASTCAT last
 * at 16.
 */
namespace Item.Ralvitia.ObjectService
{
    internal enum CAT
    {
        NOCATEGORY,
        ORDERINFO,
        COMMPARAMETERS,
        APPLICATIONPARAMETERS,
        SAFETYPARAMETERS,
        DEVICEPARAMETERS,
        IOCONFIGURATION,
        CONTROLLERPARAMETERS,
        RAMPPARAMETERS,
        POSITIONING,
        REFERENCE,
        SIGNALS,
        ERRORMANAGEMENT,
        MOTORIDENT,
        CANOPEN,
        PROFIBUS,
        /// <summary>
        /// LASTCAT equals the count of the members before it.
        /// </summary>
        LASTCAT
    }
}
