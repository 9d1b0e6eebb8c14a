/*
 * Wizard page that wraps an inner component selection view model, keeps its own validity in step
 * with that model, and saves the chosen components through the service. Edits to the product data,
 * linear unit or motor re-run ValidateData. The save command awaits the service, marks the
 * configuration saved and finishes the page. OnActive decides what the inner selection shows when
 * the page is entered again: the stored data after a save, a cleared selection if no imd file is
 * set, and otherwise the selection as it stands.
 */
using System.Windows.Input;
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using item.FenriVo.Wpf.ViewModels;
using System;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    /// <summary>
    /// The class <see cref="item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew.ComponentSelection"/> handles component selection
    /// of the wizard
    /// </summary>

    public class ComponentSelection : WizardPage
    {
        /// <summary>
        /// These backing fields raise change notifications only through their properties, so assign
        /// them via the properties.
        /// </summary>
        private bool _HasRequiredSelectionOrExpert;
        private bool _isConfigurationSaved;
        private readonly IServiceInterface _service;
        
        /// <summary>
        /// Fully qualified because inside this class the bare name ComponentSelection means the
        /// page itself. It is set once, in the constructor, and the constructor's subscriptions
        /// hang off its Model.
        /// </summary>
        public item.FenriVo.Wpf.ViewModels.ComponentSelection SelectionViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Looser than IsValidated: true as soon as the required selection exists or expert mode is
        /// on, even before any components are applied.
        /// </summary>
        public bool HasRequiredSelectionOrExpert
        {
            get
            {
                return _HasRequiredSelectionOrExpert;
            }
            set
            {
                _HasRequiredSelectionOrExpert = value;
                OnPropertyChanged(() => HasRequiredSelectionOrExpert);
            }
        }

        /// <summary>
        /// Becomes true only after ApplyComponents has awaited the service, and Reset clears it.
        /// OnActive reads it to choose between reloading the stored data and clearing the
        /// selection.
        /// </summary>
        public bool IsConfigurationSaved
        {
            get { return _isConfigurationSaved; }
            private set
            {
                _isConfigurationSaved = value;
                OnPropertyChanged(() => IsConfigurationSaved);
            }
        }

        /// <summary>
        /// Passed unchanged to the service on save. Null means no imd file is set, and OnActive
        /// then zeroes the selection.
        /// </summary>
        public string ImdFileName
        {
            get;
            set;
        }

        #region Commands
        /// <summary>
        /// Command for handling the save settings
        /// </summary>
        public ICommand SaveCommand { get; } = new RoutedCommand();
        #endregion

        /// <summary>
        /// No model is passed to the base. The state lives in SelectionViewModel, and any change to
        /// its CurrentProductData or to the typed linear unit or motor re-runs ValidateData.
        /// </summary>
        public ComponentSelection(IServiceInterface service)
            : base(null)
        {
            _service = service;

            SelectionViewModel = new item.FenriVo.Wpf.ViewModels.ComponentSelection(service);

            Title = new TranslatedString("Title_BasicConfiguration");

            InitializeCommandBindings();

            SelectionViewModel.Model.CurrentProductData.PropertyChanged += ProductDataChanged;
            SelectionViewModel.Model.SelectedLinearUnit.PropertyChanged += ProductDataChanged;
            SelectionViewModel.Model.SelectedMotor.PropertyChanged += ProductDataChanged;
        }

        private void InitializeCommandBindings()
        {
            CommandHandler.Register(SaveCommand, ApplyComponents);
        }

        private void ProductDataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ValidateData();
        }

        /// <summary>
        /// Example: with a required selection present but not yet applied, IsValidated is false
        /// while HasRequiredSelectionOrExpert is true. God mode makes IsValidated true regardless
        /// of the selection.
        /// </summary>
        public override void ValidateData()
        {
            IsValidated = (SelectionViewModel.HasRequiredSelection && SelectionViewModel.HasAppliedComponents) || Options.IsGodModeActive;

            HasRequiredSelectionOrExpert = SelectionViewModel.HasRequiredSelection || Options.IsExpertModeActive;
        }

        /// <summary>
        /// The selections themselves are left alone here. Because ImdFileName becomes null and the
        /// saved flag false, the next OnActive zeroes them.
        /// </summary>
        public override void Reset()
        {
            IsConfigurationSaved = false;
            ImdFileName = null;
            ValidateData();
        }

        /// <summary>
        /// The saved flag, revalidation and OnFinished run only after the service call has
        /// completed. ValidateData runs again so that IsValidated can pick up the newly applied
        /// components.
        /// </summary>
        public async void ApplyComponents()
        {
            await _service.ApplySelectedComponents(ImdFileName);
            IsConfigurationSaved = true;
            ValidateData();
            OnFinished();
        }

        public override void OnActive()
        {
            // A saved configuration takes precedence over the imd file state, so the inner model
            // reloads the current data instead of being cleared.
            if (IsConfigurationSaved)
            {
                SelectionViewModel.ResetToCurrentData();
            }
            else if (ImdFileName == null) // reset to initial state if an imd file hasn't been loaded 
            {
                SelectionViewModel.Model.SelectedLinearUnit.Value = 0;
                SelectionViewModel.Model.SelectedMotor.Value = 0;
                SelectionViewModel.Model.SelectedGearBox.Value = 0;
                SelectionViewModel.Model.SelectedLimitSwitch.Value = 0;
            }
        }
    }
}
