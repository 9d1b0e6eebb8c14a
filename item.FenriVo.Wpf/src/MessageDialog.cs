/*
 * Translates both keys, shows a MessageBox on the UI thread, and folds its result into one of
 * three MessageResult values.
 */
using System;
using System.Windows;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf
{
    /// <summary>
    /// Shows a translated message box; may be called from any thread. MessageButton has the
    /// values of MessageBoxButton.
    /// </summary>
    public static class Message
    {
        public static MessageResult Show(string messageKey, string titleKey, MessageButton buttons, bool showWarningIcon = true)
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            // Called off the UI thread, it blocks until the user answers there; without an
            // application, it shows on the calling thread.
            if (dispatcher != null && !dispatcher.CheckAccess())
                return dispatcher.Invoke(() => Show(messageKey, titleKey, buttons, showWarningIcon));

            var result = MessageBox.Show(
                TranslationEngine.Engine.TranslateString(messageKey),
                TranslationEngine.Engine.TranslateString(titleKey),
                (MessageBoxButton)buttons,
                showWarningIcon ? MessageBoxImage.Warning : MessageBoxImage.None);

            // OK and Yes accept, and No declines; any other result, such as Cancel, gives None.
            switch (result)
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return MessageResult.Accept;
                case MessageBoxResult.No:
                    return MessageResult.Decline;
                default:
                    return MessageResult.None;
            }
        }
    }
}
