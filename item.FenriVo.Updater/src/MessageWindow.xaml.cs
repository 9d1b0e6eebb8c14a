/*
 * Shows a modal dialog whose text and button captions come from a MessageModel set as its
 * DataContext. The static Show overloads build that model, block until the window closes and
 * return its DialogResult, which the confirm and cancel handlers set to true and false.
 */
using item.FenriVo.Updater.Models;
using System.Windows;

namespace item.FenriVo.Updater
{
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            InitializeComponent();
        }


        void ConfirmClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        void CancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }


        /// <summary>
        /// Single-button form: CancelText is left unset and the confirm caption comes from
        /// Translation.
        /// </summary>
        public static bool? Show(string message)
        {
            var model = new MessageModel
            {
                Message = message,
                ConfirmText = Translation.Button_OK
            };

            return Show(model);
        }
        public static bool? Show(string message, string confirm, string cancel)
        {
            var model = new MessageModel
            {
                Message = message,
                ConfirmText = confirm,
                CancelText = cancel
            };

            return Show(model);
        }
        public static bool? Show(MessageModel model)
        {
            var window = new MessageWindow
            {
                DataContext = model
            };

            // ShowDialog blocks here until either handler or the user closes the window.
            window.ShowDialog();
            return window.DialogResult;
        }
    }
}
