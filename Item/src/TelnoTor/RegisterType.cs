/*
 * Selects a register set: Controller 0, CAN 1, Profibus 2.
 */
namespace TelnoTor
{
    public enum RegisterType
    {
        Controller = 0,
        CAN = 1,
        Profibus = 2
    }

}
