using System.Windows;
using System.Windows.Data;
using item.FenriVo.Translation;
using LanriRen.AFW.Wpf;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A modal dialog: Run shows a window whose content is the model (its view comes from the
    /// application's data templates) and returns when the window closes.
    /// </summary>
    public abstract class DialogModel : ViewModel
    {
        public enum DialogResult
        {
            None,
            Ok
        }

        private TranslatedString _title;
        private Window _window;

        public TranslatedString Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }

        public DialogResult Result { get; private set; }

        public CommandHandler CommandHandler { get; private set; }

        protected DialogModel()
        {
            CommandHandler = new CommandHandler();
            InitializeCommandBindings();
        }

        protected virtual void InitializeCommandBindings()
        {
        }

        public void Run()
        {
            Result = DialogResult.None;

            _window = new Window
            {
                Content = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };
            var owner = System.Windows.Application.Current?.MainWindow;
            if (owner != null && owner.IsVisible)
                _window.Owner = owner;
            if (Title != null)
                _window.SetBinding(Window.TitleProperty, new Binding("Text") { Source = Title });
            CommandHandler.AttachTo(_window);
            _window.Closed += (sender, e) => OnDialogClosed();

            _window.ShowDialog();
            _window = null;
        }

        /// <summary>
        /// Shows the dialog once; the model is disposed afterwards.
        /// </summary>
        public void RunOnce()
        {
            Run();
            Dispose();
        }

        /// <summary>
        /// Closes the dialog with the result Ok.
        /// </summary>
        protected void OnDialogConfirmed()
        {
            Result = DialogResult.Ok;
            _window?.Close();
        }

        /// <summary>
        /// Closes the dialog keeping the result as it is.
        /// </summary>
        protected void OnCloseRequested()
        {
            _window?.Close();
        }

        protected virtual void OnDialogClosed()
        {
        }
    }
}
