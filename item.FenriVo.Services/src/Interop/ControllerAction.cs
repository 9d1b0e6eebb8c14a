/*
 * Fixed integer codes for controller actions, with None as zero and separate SD failure results.
 */
namespace item.FenriVo.Interop
{
    public enum ControllerAction
    {
        None = 0,
        Save = 1,
        SaveFile = 2,
        SaveAndReset = 3,
        Reset = 4,
        ResetDefaults = 5,
        LoadFile = 6,
        LoadSD = 7,
        SaveSD = 8,
        LoadSDFailed = 9,
        SaveSDFailed = 10,
    }
}
