/*
 * Lets the user identify the linear unit and gear box during initial operation, optionally by
 * loading a MotionDesigner file through the service. The page watches the model's selected item
 * numbers and resolves each change against the available lists into SelectedLinearUnit or
 * SelectedGearBox. The linear unit result drives IsLinearUnitDetermined and the highlighted step.
 * ValidateData uses that flag to decide whether the page is valid, and ApplyData hands the choice
 * to the service. The file question is asked on the first activation after construction or after
 * Reset.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;
using LanriRen.AFW.Wpf.Translation;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Services;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperation
{
    public class LinearUnitSelection : WizardPage
    {
        /// <summary>
        /// Which UI step is emphasised: Determine while no known linear unit is selected, Next once
        /// one is, None after ApplyData.
        /// </summary>
        public enum ProcessSteps
        {
            None,
            Determine,
            Next
        }

        /// <summary>
        /// Set after the question is shown whatever the answer, so a declined prompt is not shown
        /// again until Reset.
        /// </summary>
        private bool _hasRequestedDesignerFile;
        private ProcessSteps _highlightedStep;
        private bool _isLinearUnitDetermined;
        private LinearUnit _selectedLinearUnit;
        private GearBox _selectedGearBox;
        private IServiceInterface _service;

        //OBSERVABLE PROPERTIES
        public ProcessSteps HighlightedStep
        {
            get => _highlightedStep;
            private set
            {
                _highlightedStep = value;
                OnPropertyChanged(() => HighlightedStep);
            }
        }

        public bool IsLinearUnitDetermined
        {
            get => _isLinearUnitDetermined;
            set
            {
                _isLinearUnitDetermined = value;
                OnPropertyChanged(() => IsLinearUnitDetermined);
            }
        }

        public LinearUnit SelectedLinearUnit
        {
            get => _selectedLinearUnit;
            private set {
                _selectedLinearUnit = value;
                OnPropertyChanged(() => SelectedLinearUnit);
            }
        }

        public GearBox SelectedGearBox
        {
            get => _selectedGearBox;
            private set {
                _selectedGearBox = value;
                OnPropertyChanged(() => SelectedGearBox);
            }
        }

        public new Models.InitialOperation.LinearUnitSelection Model => (Models.InitialOperation.LinearUnitSelection) base.Model;

        public LinearUnitSelection(IServiceInterface service) : base(service.GetLinearUnitSelection())
        {
            Title     = new TranslatedString("Title_LinearUnitSelection");
            HelpResource  = "InitialOperationLinearUnitSelectionHelp";
            Model.SelectedLinearUnit.PropertyChanged += OnModelChanged;
            Model.SelectedGearBox.PropertyChanged += OnModelChanged;
            _service = service;
        }

        protected override void OnPropertyChanged(PropertyName property)
        {
            // Asking on activation rather than in the constructor means the prompt appears when
            // the page becomes active, not when the wizard builds its pages.
            if (property.Equals(() => IsActive) && IsActive && !_hasRequestedDesignerFile)
            {
                RequestMotionDesignerFile();
            }

            base.OnPropertyChanged(property);
        }

        //OBSERVED EVENTS

        private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Value") { return; }

            // The object casts force reference comparison, so only the exact model property that
            // raised the event triggers its refresh.
            if (sender == (object) Model.SelectedLinearUnit)
                RefreshSelectedLinearUnit();
            if (sender == (object) Model.SelectedGearBox)
                RefreshSelectedGearBox();
        }

        //PRIVATE METHODS

        private void RefreshSelectedLinearUnit()
        {
            // SingleOrDefault yields null when no available unit has the item number and throws if
            // two share it, so item numbers must be unique in AvailableLinearUnits.
            SelectedLinearUnit = System.Linq.Enumerable.SingleOrDefault(Model.AvailableLinearUnits,
                x => x.ItemNumber == Model.SelectedLinearUnit.Value);

            // A null match clears IsLinearUnitDetermined and returns the highlight to the
            // determine step.
            if (SelectedLinearUnit != null)
            {
                HighlightedStep = ProcessSteps.Next;
                IsLinearUnitDetermined = true;
            }
            else
            {
                HighlightedStep = ProcessSteps.Determine;
                IsLinearUnitDetermined = false;
            }

            // Makes WPF re-query command CanExecute states immediately rather than on the next
            // user input, since the determined state just changed.
            CommandManager.InvalidateRequerySuggested();
        }

        private void RefreshSelectedGearBox()
        {
            SelectedGearBox = System.Linq.Enumerable.SingleOrDefault(Model.AvailableGearBoxes,
                x => x.ItemNumber == Model.SelectedGearBox.Value);
        }

        private void RequestMotionDesignerFile()
        {
            // A yes/no prompt: the retry button carries the No label, and only Accept (Yes) leads
            // to the file picker.
            var request = new ErrorMessage("Title_MotionUnitFile", "Message_MotionUnitFile")
            {
                HasRetryButton = true,
                RetryKey = "Button_No",
                AcceptKey = "Button_Yes"
            };

            if (request.RunOnce() == MessageResult.Accept)
            {
                OpenMotionDesignerFile();
            }

            _hasRequestedDesignerFile = true;
        }

        private void OpenMotionDesignerFile()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "item MotionDesigner®-Datei (*.imd)|*.imd",
                FileName = ""
            };

            // ShowDialog returns a nullable bool, so cancel and null both skip loading.
            if (dialog.ShowDialog() == true)
            {
                _service.OpenFromFile(dialog.FileName);
            }
        }

        //WIZARDPAGE METHODS

        public override void ValidateData()
        {
            // IsValidated mirrors the determined flag, so a missing or unknown linear unit leaves
            // the page invalid.
            IsValidated = IsLinearUnitDetermined;
        }

        public override void ApplyData()
        {
            // Clears the highlight once the data is handed over; the next model refresh or Reset
            // sets it again.
            HighlightedStep = ProcessSteps.None;

            _service.ApplyLinearUnit();
        }

        public override void Reset()
        {
            _hasRequestedDesignerFile = false;
            // Uses Any rather than the refresh path, so only the flag and highlight are recomputed
            // and SelectedLinearUnit keeps its previous value.
            IsLinearUnitDetermined = System.Linq.Enumerable.Any(Model.AvailableLinearUnits, x => Model.SelectedLinearUnit.Value == x.ItemNumber);
            HighlightedStep = IsLinearUnitDetermined ? ProcessSteps.Next : ProcessSteps.Determine;

            base.Reset();
        }
    }
}
