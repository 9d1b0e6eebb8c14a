using System;
using System.ComponentModel;
using LanriRen.AFW.Shared;

namespace LanriRen.AFW.Wpf
{
    /// <summary>
    /// Base of every view model: property notification from WpfModel plus disposal.
    /// </summary>
    public abstract class ViewModel : WpfModel, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    /// <summary>
    /// View model over one model; a model that notifies forwards each change to
    /// OnModelPropertyChanged.
    /// </summary>
    public abstract class ViewModel<TModel> : ViewModel
    {
        private TModel _model;

        public TModel Model
        {
            get { return _model; }
        }

        protected ViewModel(TModel model)
        {
            SetModel(model);
        }

        /// <summary>
        /// Replaces the model; the old model's notifications are no longer forwarded.
        /// </summary>
        protected void ResetModel(TModel model)
        {
            SetModel(model);
            OnPropertyChanged(() => Model);
        }

        private void SetModel(TModel model)
        {
            if (_model is INotifyPropertyChanged oldModel)
                oldModel.PropertyChanged -= ModelPropertyChanged;

            _model = model;

            if (_model is INotifyPropertyChanged newModel)
                newModel.PropertyChanged += ModelPropertyChanged;
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnModelPropertyChanged(new PropertyName(e.PropertyName));
        }

        protected virtual void OnModelPropertyChanged(PropertyName property)
        {
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _model is INotifyPropertyChanged model)
                model.PropertyChanged -= ModelPropertyChanged;

            base.Dispose(isDisposing);
        }
    }
}
