/*
 * Restriction levels; Undefined, value 0, is the attached properties' default.
 */
namespace item.FenriVo.Wpf
{
    public enum VisibilityMode
    {
        Undefined,
        Simple,
        Expert,
        God
    }
}
