/*
 * Wizard page view model that runs an automatic regulator calibration by writing 1 to the model's
 * movement value and following its movement status until a final code arrives. Starting requires
 * the user to accept a movement warning and subscribes OnMovementStatusChanged. That handler maps
 * each code to State, ErrorMessage and HighlightedStep, unsubscribes on any code other than 1, and
 * revalidates the page itself. Cancelling writes 0 and leaves the outcome to the same handler.
 * Status 4 counts as success when the high byte of IdentMOKStatus is 0x20.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using item.FenriVo.Services;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class RegulatorCalibration : WizardPage
    {
        #region STATIC FELDER

        /// <summary>
        /// Resolved once from resources and shared by all instances; Apply and Cancel are enabled
        /// in complementary states around InProgress.
        /// </summary>
        private static readonly ICommand AutomaticRegulationCommand  = GetResource<ICommand>("ApplyAutomaticRegulationCommand");
        private static readonly ICommand CancelRegulationCommand     = GetResource<ICommand>("CancelAutomaticRegulationCommand");

        #endregion

        #region ÖFFENTLICHE ENUM-WERTE

        /// <summary>gibt die jeweils anstehende Operation bzw. die entsprechend zugehörige Seite an</summary>
        public enum ProcessSteps
        {
            None      = 0,
            Determine = 1,
            Next      = 2,
        }

        #endregion

        #region PRIVATE FELDER

        private IServiceInterface _service;
        private ProcessSteps _highlightedStep;
        private CalibrationState _state;
        private string _errorMessage;

        #endregion

        #region FUNKTION

        /// <summary>anstehend auszuführende Operation</summary>
        public ProcessSteps HighlightedStep
        {
            get { return _highlightedStep; }
            private set
            {
                _highlightedStep = value;
                OnPropertyChanged( () => HighlightedStep );
            }
        }

        /// <summary>aktueller Kalibrierungsstatus</summary>
        public CalibrationState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                OnPropertyChanged( () => State );
            }
        }

        /// <summary>etwaige Fehler-Nachricht</summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                _errorMessage = value;
                OnPropertyChanged(() => ErrorMessage );
            }
        }

        #endregion

        #region PRIVATE EIGENSCHAFTEN

        public new Models.InitialOperationNew.RegulatorCalibration Model
        {
            get { return (Models.InitialOperationNew.RegulatorCalibration)base.Model; }
        }

        #endregion

        #region CONSTRUCTOR

        public RegulatorCalibration( IServiceInterface service )
            : base( service.GetRegulatorCalibrationNew() )
		{
            Title = new TranslatedString( "Title_RegulatorCalibration" );
            HelpResource = "InitialOperatioRegulatorCalibrationHelp";
            // A fresh page highlights the calibration step first.
            HighlightedStep = ProcessSteps.Determine;
            InitializeCommandBindings();
            _service = service;
        }

		#endregion

		#region PRIVATE METHODEN

		private void InitializeCommandBindings()
		{
            CommandHandler.Register( AutomaticRegulationCommand, AutomaticRegulationCanExecute, ApplyAutomaticRegulation );
            // Cancel is enabled only while a run is reported InProgress.
            CommandHandler.Register( CancelRegulationCommand,    () => State == CalibrationState.InProgress, CancelAutomaticRegulation );
		}

        /// <summary>gibt an, ob <see cref="ApplyAutomaticRegulation"/> ausgeführt werden kann</summary>
        private bool AutomaticRegulationCanExecute()
        {
            return !( State == CalibrationState.InProgress );
        }

        /// <summary>Reglerkalibrierung ausführen</summary>
        public void ApplyAutomaticRegulation()
        { 
            // Declining the warning changes nothing and subscribes nothing.
            if( Application.ShowMovementWarning() == MessageResult.Accept )
            {
                HighlightedStep = ProcessSteps.None;
                // Clears an earlier Finalized or Aborted result before the new run.
                State = CalibrationState.Idle;
                // Subscribed before the write so status changes caused by it are seen.
                Model.MovementStatus.PropertyChanged += OnMovementStatusChanged;
                Model.Movement.Value = 1;
            }
        }
		
        /// <summary>Kalibrierung abbrechen</summary>
        public void CancelAutomaticRegulation()
        {
            // Only writes the value; the result arrives through OnMovementStatusChanged.
            Model.Movement.Value = 0;
        }

        private void OnMovementStatusChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only process value changes.
            if( e.PropertyName != "Value" ) return;

            // Cleared on every value change; codes 1 and 2 leave it empty.
            ErrorMessage = string.Empty;

            if( Model.MovementStatus.Value == 1 )
            {
                // Operation occurs right now.
                State = CalibrationState.InProgress;
                // Re-queried here so Cancel becomes enabled as soon as the run reports InProgress;
                // the early return keeps the subscription.
                CommandManager.InvalidateRequerySuggested();
                return;
            }
            else if( Model.MovementStatus.Value == 2 )
            {
                // succesful end
                State = CalibrationState.Finalized;
            }
            else if( Model.MovementStatus.Value == 3 )
            {
                // Vorgang vom Benutzer abgebrochen
                string err = TranslationEngine.Engine.TranslateString( "Label_LastError" );
                string msg = TranslationEngine.Engine.TranslateString( "Title_StoppedByUser" );
                ErrorMessage = string.Format( "{0}: {1} [MOVS={2}][IMOK=0x{3:X4}]", err, msg, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }
            else if( Model.MovementStatus.Value == 4 )
            {
                // Only the high byte is tested. Example: 0x2013 & 0xFF00 = 0x2000, so the run
                // counts as Finalized; 0x3013 gives 0x3000 and produces the error message.
                if( ( (int)Model.IdentMOKStatus.Value & 0xFF00 ) == 0x2000 )
                {
                    // Kalibrierung erfolgreich abgeschlossen
                    State = CalibrationState.Finalized;
                }
                else
                {
                    // Es ist ein Fehler aufgetreten
                    string err = TranslationEngine.Engine.TranslateString( "Label_LastError" );
                    // The failure text comes from the service's IdentMOKError; IMOK is shown as
                    // four hex digits.
                    ErrorMessage = string.Format( "{0}: {1} [MOVS={2}][IMOK=0x{3:X4}]", err, _service.IdentMOKError, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
                }
            }
            else if( Model.MovementStatus.Value == 7 || Model.MovementStatus.Value == 8 )
            {
                // Sicherheitspausen-Überprüfung wurde nicht bestanden
                string err = TranslationEngine.Engine.TranslateString( "Label_LastError" );
                string msg = TranslationEngine.Engine.TranslateString( "Title_ClearanceError" );
                ErrorMessage = string.Format( "{0}: {1} [MOVS={2}][IMOK=0x{3:X4}]", err, msg, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }
            else
            {
                // Unbekannter Fehler
                string err = TranslationEngine.Engine.TranslateString( "Error_UnknownError" );
                // Any code not handled above, including 9, lands here.
                ErrorMessage = string.Format( "{0} [MOVS={1}][IMOK=0x{2:X4}]", err, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }

            // Success moves the highlight to the next page; any other final code returns it to the
            // calibration step.
            HighlightedStep = State == CalibrationState.Finalized ? ProcessSteps.Next : ProcessSteps.Determine;

            // Every failure path, including code 4 with a non-matching ident value, ends Aborted.
            if( State != CalibrationState.Finalized )
            {
                // Set calibration state
                State = CalibrationState.Aborted;
            }

            // The subscription lasts from the start until the first final code.
            Model.MovementStatus.PropertyChanged -= OnMovementStatusChanged;
            // Revalidated immediately so IsValidated follows the result without waiting for the
            // wizard to call ValidateData.
            ValidateData();
            CommandManager.InvalidateRequerySuggested();
        }

		#endregion

		#region ÖFFENTLICHE METHODEN

        public override void ValidateData()
        {
            IsValidated = (State == CalibrationState.Finalized);
        }

        public override void ApplyData()
        {
            HighlightedStep = ProcessSteps.None;

            base.ApplyData();
        }

        public override void Reset()
        {
            // Returns to the state of a fresh page before the base reset.
            HighlightedStep = ProcessSteps.Determine;
            State = CalibrationState.Idle;

            base.Reset();
        }

        #endregion
    }
}
