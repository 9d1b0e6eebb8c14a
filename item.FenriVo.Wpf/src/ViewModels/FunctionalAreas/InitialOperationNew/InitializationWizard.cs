using System.Linq;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Safety;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    /// <summary>
    /// The initial-operation wizard: its pages in the order the commissioning runs, the safety
    /// module page inserted after Connection only when the device reports error 0x3302. Reaching
    /// the final page stores "finished" in the controller.
    /// </summary>
    public class InitializationWizard : WizardGroup
    {
        private bool _isRefreshing;
        private bool _isFinished;
        private TranslatedString _continueText;
        private static TranslatedString _translatedContinueText = new TranslatedString("Button_Forward");
        private static TranslatedString _translatedFinishText = new TranslatedString("Button_Complete");
        private readonly SafetyModule _safetyModulePage;
        private readonly IServiceInterface _service;

        protected new Models.InitialOperationNew.InitializationWizard Model =>
            (Models.InitialOperationNew.InitializationWizard)base.Model;

        /// <summary>
        /// The drive's readiness checks shown beside the pages.
        /// </summary>
        public DrivePrerequisites Prerequisites { get; private set; }

        public bool IsFinished
        {
            get => _isFinished;
            private set
            {
                _isFinished = value;
                OnPropertyChanged(() => IsFinished);
            }
        }

        public TranslatedString ContinueText
        {
            get => _continueText;
            set
            {
                _continueText = value;
                OnPropertyChanged(() => ContinueText);
            }
        }

        public InitializationWizard(IServiceInterface service) : base(service.GetInitializationWizardNew())
        {
            _service = service;

            Title = new TranslatedString("Title_InitializationWizard");
            Prerequisites = Application.Create<DrivePrerequisites>();

            _safetyModulePage = Application.Create<SafetyModule>();
            _safetyModulePage.IsWizardPage = true;

            Pages.Add(Application.Create<Connection>());
            Pages.Add(Application.Create<ComponentSelection>());
            Pages.Add(Application.Create<MotorConfiguration>());
            Pages.Add(Application.Create<ControllerEnableSettings>());
            Pages.Add(Application.Create<RegulatorCalibration>());
            Pages.Add(Application.Create<ReferenceDriveSettings>());
            Pages.Add(Application.Create<NullPointSelection>());
            Pages.Add(Application.Create<FinalizeWizard>());

            Model.InitializationState.PropertyChanged += OnModelChanged;
            Model.ErrorCode.PropertyChanged += OnModelChanged;

            HasHorizontalScrollBar = false;
            HasVerticalScrollBar = false;

            ApplyInitializationState();
            ApplySafetyModuleState();
        }

        private void ApplyInitializationState()
        {
            // State 1 means setup already completed on the device, so the wizard opens on the
            // final page.
            if (Model.InitializationState.Value == 1)
                SelectedPage = Pages.Last();
            else
                Restart();
        }

        private void ApplySafetyModuleState()
        {
            // Bits 4 to 7 of the error word are masked out: 0x33F2 & 0xFF0F gives 0x3302.
            int errorCode = Model.ErrorCode.Octets.GetWord() & 0xFF0F;

            if (!Pages.Contains(_safetyModulePage) && errorCode == 0x3302)
                Pages.Insert(1, _safetyModulePage);
        }

        private void SetInitializationState()
        {
            // Suppresses OnModelChanged while writing, so the write does not re-run
            // ApplyInitializationState.
            _isRefreshing = true;
            int state = IsFinished ? 1 : 0;
            int pelmeliaState = IsFinished ? 15 : 0;

            // Writes and persists only on a real change.
            if (state != Model.InitializationState.Value || pelmeliaState != Model.PelmeliaInitializationState.Value)
            {
                Model.InitializationState.Value = state;
                Model.PelmeliaInitializationState.Value = pelmeliaState;
                _service.ApplyPermanently();
            }

            _isRefreshing = false;
        }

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
            if (property.Equals(() => IsFinished) && IsFinished)
                SetInitializationState();

            if (property.Equals(() => SelectedPage))
            {
                // On the page before the final one the forward button completes the wizard.
                ContinueText = SelectedPage == Pages[Pages.Count - 2] ? _translatedFinishText : _translatedContinueText;
                IsFinished = SelectedPage == Pages.Last();
            }

            base.OnPropertyChanged(property);
        }

        protected override void OnPageAdded(FunctionalPage page)
        {
            page.HasHorizontalScrollBar = false;
            page.HasVerticalScrollBar = false;
            page.HasInternalMargin = false;
        }

        /// <summary>
        /// Starts the wizard again and stores it as unfinished.
        /// </summary>
        public void Reset()
        {
            Restart();
            IsFinished = false;
            SetInitializationState();

            if (Pages.Contains(_safetyModulePage))
                Pages.Remove(_safetyModulePage);

            ApplySafetyModuleState();
        }
    }
}
