/*
 * Dialog button, icon and result choices; YesNoCancel is 3, so YesNo is 4.
 */
namespace item.FenriVo.Wpf
{
    public enum MessageButton
    {
        OK,
        OKCancel,
        YesNoCancel = 3,
        YesNo
    }

    public enum MessageIcon
    {
        None,
        Warning = 1
    }

    public enum MessageResult
    {
        None,
        Accept,
        Decline,
        Retry
    }
}
