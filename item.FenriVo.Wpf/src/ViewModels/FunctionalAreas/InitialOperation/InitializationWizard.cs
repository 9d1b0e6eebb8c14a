/*
 * Drives the initial-operation wizard. It builds a fixed run of pages ending in a finalize page,
 * and keeps an optional safety module page outside that run until the device's error code calls
 * for it. Model changes come in through OnModelChanged, which either restarts the wizard or jumps
 * to the final page depending on InitializationState. Selecting the final page sets IsFinished,
 * and that change writes the completed state back to the model and persists it. The _isRefreshing
 * flag keeps that write-back from being taken in again as an incoming change.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Safety;
using item.FenriVo.Services;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf.Translation;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperation
{
    public enum CalibrationState
    {
        Idle,
        InProgress,
        Finalized,
        Aborted,
    }

    public class InitializationWizard : WizardGroup
    {
        /// <summary>
        /// Set only while SetInitializationState writes to the model, so OnModelChanged ignores the
        /// notifications that write raises instead of restarting or re-navigating the wizard.
        /// </summary>
        private bool _isRefreshing;
        private bool _isFinished;
        private TranslatedString _continueText;
        private static TranslatedString _translatesContinueText = new TranslatedString("Button_Forward");
        private static TranslatedString _translatedFinishText   = new TranslatedString("Button_Complete");
        /// <summary>
        /// Created once and reused; it sits in Pages only after a matching error code, and is
        /// always inserted as the second page.
        /// </summary>
        private SafetyModule _safetyModulePage;
        private readonly FunctionalPage _lastPage;
        private IServiceInterface _service;

        protected new Models.InitialOperation.InitializationWizard Model =>
            (Models.InitialOperation.InitializationWizard) base.Model;

        //OBSERVABLE PROPERTIES
        public bool IsFinished
        {
            get => _isFinished;
            private set {
                _isFinished = value;
                OnPropertyChanged(() => IsFinished);
            }
        }

        public TranslatedString ContinueText
        {
            get => _continueText;
            set {
                _continueText = value;
                OnPropertyChanged(() => ContinueText);
            }
        }

        public InitializationWizard(IServiceInterface service) : base(service.GetInitializationWizard())
        {
            _service = service;

            Pages.Add(Application.Create<Connection>());

            _safetyModulePage = Application.Create<SafetyModule>();
            _safetyModulePage.IsWizardPage = true;
            Pages.Add(Application.Create<LinearUnitSelection>());
            Pages.Add(Application.Create<MotorDataSelection>());
            Pages.Add(Application.Create<RegulatorCalibration>());

            var device = Application.Create<DeviceCalibration>();
            device.IsLastItem = true;
            Pages.Add(device);

            _lastPage = System.Linq.Enumerable.Last(Pages);
            Pages.Add(Application.Create<FinalizeWizard>());

            Model.InitializationState.PropertyChanged += OnModelChanged;
            Model.ErrorCode.PropertyChanged += OnModelChanged;

            HasHorizontalScrollBar = false;
            HasVerticalScrollBar = false;

            ApplyInitializationState();
        }

        //PRIVATE METHODS
        private void ApplyInitializationState()
        {
            // A stored state of 1 marks a finished run and moves selection to the finalize page;
            // any other value restarts the wizard.
            if (Model.InitializationState.Value == 1)
            {
                SelectedPage = System.Linq.Enumerable.Last(Pages);
            }
            else
            {
                Restart();
            }
        }

        private void ApplySafetyModuleState()
        {
            // The mask keeps the high byte and the low nibble, so for example 0x3372 and 0x33F2
            // both reduce to 0x3302.
            int errorCode = Model.ErrorCode.Octets.GetWord() & 0xFF0F;

            // The Contains check prevents a second insertion; a later non-matching code does not
            // remove the page, only Reset does.
            if (!Pages.Contains(_safetyModulePage) && errorCode == 0x3302)
            {
                Pages.Insert(1, _safetyModulePage);
            }
        }

        private void SetInitializationState()
        {
            _isRefreshing = true;
            int state = IsFinished ? 1 : 0;
            // Completed maps to 1 in InitializationState and 15 in PelmeliaInitializationState;
            // incomplete is 0 for both.
            int pelmeliaState = IsFinished ? 15 : 0;

            // ApplyPermanently runs only when the model differs from the target pair, so repeated
            // finished notifications do not persist again.
            if (state != Model.InitializationState.Value || pelmeliaState != Model.PelmeliaInitializationState.Value)
            {
                Model.InitializationState.Value = state;
                Model.PelmeliaInitializationState.Value = pelmeliaState;
                _service.ApplyPermanently();
            }

            _isRefreshing = false;
        }

        //OBSERVED EVENTS
        private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_isRefreshing)
                return;

            if (sender == Model.InitializationState && e.PropertyName == "Value")
                ApplyInitializationState();

            if (sender == Model.ErrorCode && e.PropertyName == "Octets")
                ApplySafetyModuleState();
        }

        protected override void OnPropertyChanged(PropertyName property)
        {
            // Only a finished value writes the model here; clearing IsFinished writes nothing,
            // which is why Reset calls SetInitializationState itself.
            if (property.Equals(() => IsFinished) && IsFinished)
            {
                SetInitializationState();
            }

            if (property.Equals(() => SelectedPage))
            {
                if (SelectedPage is DeviceCalibration) ContinueText = _translatedFinishText;
                else ContinueText = _translatesContinueText;

                // Setting IsFinished re-enters this override, so reaching the finalize page
                // persists the completed state before the SelectedPage notification reaches the
                // base class.
                IsFinished = SelectedPage == System.Linq.Enumerable.Last(Pages);
            }

            base.OnPropertyChanged(property);
        }

        protected override void OnPageAdded(FunctionalPage page)
        {
            page.HasHorizontalScrollBar = false;
            page.HasVerticalScrollBar = false;
            page.HasInternalMargin = false;
        }

        //WIZARD GROUP METHODS
        public void Reset()
        {
            // Order matters: IsFinished is cleared before writing so the model receives 0 and 0;
            // the safety page is then dropped and re-added only if the current error code still
            // matches.
            Restart();
            IsFinished = false;
            SetInitializationState();

            if (Pages.Contains(_safetyModulePage))
            {
                Pages.Remove(_safetyModulePage);
            }

            ApplySafetyModuleState();
        }
    }
}
