/*
 * Severity levels numbered 0 (Debug) to 4 (Fatal) in declared order.
 */
namespace TelnoTor
{
    public enum LogType
    {
        Debug, Info, Warn, Error, Fatal
    }
}
