using System.ComponentModel;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// Base of every page, group and sidebar entry: the model it shows, its title, the shared
    /// options and the commands its view binds.
    /// </summary>
    public abstract class FunctionalArea : ViewModel
    {
        private TranslatedString _title;

        public object Model { get; private set; }

        public TranslatedString Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }

        public ApplicationOptions Options
        {
            get { return Application.Options; }
        }

        public CommandHandler CommandHandler { get; private set; }

        protected FunctionalArea(object model)
        {
            Model = model;
            CommandHandler = new CommandHandler();
            Options.PropertyChanged += OptionsPropertyChanged;
        }

        /// <summary>
        /// Looks a resource (command, geometry) up in the application's resources.
        /// </summary>
        protected static T GetResource<T>(object key)
        {
            return (T)System.Windows.Application.Current.FindResource(key);
        }

        private void OptionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnOptionChanged(new PropertyName(e.PropertyName));
        }

        protected virtual void OnOptionChanged(PropertyName property)
        {
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
                Options.PropertyChanged -= OptionsPropertyChanged;

            base.Dispose(isDisposing);
        }
    }
}
