/*
 * Wizard page view model that runs a device calibration by writing a movement value to the model
 * and following the model's movement status until a final code arrives. Starting requires the user
 * to accept a movement warning. It then subscribes OnMovementStatusChanged, which turns each
 * status code into State, ErrorMessage and HighlightedStep and unsubscribes on any code other than
 * 1. Cancelling writes 0 to the movement value and relies on that same handler for the outcome.
 * The page validates only when State is Finalized.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using LanriRen.AFW.Shared.Translation;
using LanriRen.AFW.Wpf.Translation;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Services;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperation
{
    public class DeviceCalibration : WizardPage
    {
        #region STATIC FELDER

        /// <summary>
        /// Both commands are resolved once from resources and shared by all instances; their
        /// CanExecute rules are complementary around State InProgress.
        /// </summary>
        private static readonly ICommand StartDeviceCalibrationCommand  = GetResource<ICommand>("StartDeviceCalibrationCommand");
        private static readonly ICommand CancelDeviceCalibrationCommand = GetResource<ICommand>("CancelDeviceCalibrationCommand");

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

        #region ÖFFENTLICHE EIGENSCHAFTEN

        /// <summary>
        /// Four fixed entries with values 0 to 3, built only in the constructor.
        /// </summary>
        public IEnumerable<ComboBoxEntry> UnlockSelector { get; private set; } 

        #endregion

        #region ÖFFENTLICHE EIGENSCHAFTEN

        /// <summary>Referenz auf das <see cref="Models.InitialOperation.DeviceCalibration">DAM</see></summary>
        public new Models.InitialOperation.DeviceCalibration Model
        {
            get { return (Models.InitialOperation.DeviceCalibration) base.Model; }
        }

        #endregion

        #region CONSTRUCTOR

        public DeviceCalibration(IServiceInterface service) : base(service.GetDeviceCalibration())
        {  
            Title = new TranslatedString( "Title_DeviceCalibration" );
            HelpResource = "InitialOperationDeviceCalibrationHelp";

            UnlockSelector = new List<ComboBoxEntry>
            {
                new ComboBoxEntry(new TranslatedString("Text_OnlyDin5"), 0),
                new ComboBoxEntry(new TranslatedString("Text_PC"), 1),
                new ComboBoxEntry (new TranslatedString("Text_CANBUS"), 2),
                new ComboBoxEntry (new TranslatedString("Text_Profibus"), 3)
            };
            // A fresh page highlights the calibration step as the first thing to do.
            HighlightedStep = ProcessSteps.Determine;
            InitializeCommandBindings();
            _service = service;
        }

        #endregion

        #region PRIVATE METHODEN

        private void InitializeCommandBindings()
        {
            CommandHandler.Register( StartDeviceCalibrationCommand,  DeviceCalibrationCanExecute, StartDeviceCalibration );
            // Cancel is enabled only while a run is reported InProgress, the exact opposite of the
            // start condition.
            CommandHandler.Register( CancelDeviceCalibrationCommand, () => State == CalibrationState.InProgress, CancelDeviceCalibration );
        }

        /// <summary>gibt an, ob <see cref="StartDeviceCalibration"/> ausgeführt werden kann</summary>
        private bool DeviceCalibrationCanExecute()
        {
            return !( State == CalibrationState.InProgress );
        }

        /// <summary>Gerätekalibrierung ausführen</summary>
        private void StartDeviceCalibration()
        {
            // If the warning is declined nothing changes and no subscription is made.
            if( Application.ShowMovementWarning() == MessageResult.Accept )
            {
                HighlightedStep = ProcessSteps.None;
                // Resets a previous Finalized or Aborted result so the page no longer counts as
                // valid while the new run starts.
                State = CalibrationState.Idle;
                // Subscribed before the movement value is written so status changes caused by the
                // write are seen.
                Model.MovementStatus.PropertyChanged += OnMovementStatusChanged;
                Model.Movement.Value = 2;
            }
        }
		
        /// <summary>Kalibrierung abbrechen</summary>
        private void CancelDeviceCalibration()
        {
            // Only writes the value; State and the unsubscription are handled when the resulting
            // status change reaches OnMovementStatusChanged.
            Model.Movement.Value = 0;
        }

        private void OnMovementStatusChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only process value changes.
            if( e.PropertyName != "Value" ) return;

            // Cleared on every value change so a message from an earlier run does not stay
            // visible; codes 1 and 2 leave it empty.
            ErrorMessage = string.Empty;

            // Code 1 returns early: the handler stays subscribed and the highlight is unchanged
            // until a final code arrives.
            if( Model.MovementStatus.Value == 1 )
            {
                // Operation occurs right now.
                State = CalibrationState.InProgress;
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
                string err = Translation.Engine.TranslateString( "Label_LastError" );
                string msg = Translation.Engine.TranslateString( "Title_StoppedByUser" );
                // Example: status 3 with IdentMOKStatus 42 ends in "[MOVS=3][IMOK=0x002A]", the
                // status as decimal and the ident value as four hex digits.
                ErrorMessage = string.Format( "{0}: {1} [MOVS={2}][IMOK=0x{3:X4}]", err, msg, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }
            else if( Model.MovementStatus.Value == 4 )
            {
                string err = Translation.Engine.TranslateString( "Label_LastError" );
                // Code 4 uses the service's IdentMOKError text instead of a translated title.
                ErrorMessage = string.Format( "{0}: {1} [MOVS={2}][IMOK=0x{3:X4}]", err, _service.IdentMOKError, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }
            else if( Model.MovementStatus.Value == 7 || Model.MovementStatus.Value == 8 || Model.MovementStatus.Value == 9 )
            {
                // Sicherheitspausen-Überprüfung wurde nicht bestanden
                string err = Translation.Engine.TranslateString( "Label_LastError" );
                string msg = Translation.Engine.TranslateString( "Title_ClearanceError" );
                ErrorMessage = string.Format( "{0}: {1} [MOVS={2}][IMOK=0x{3:X4}]", err, msg, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }
            else
            {
                // Unbekannter Fehler
                string err = Translation.Engine.TranslateString( "Error_UnknownError" );
                // Any code not handled above, such as 0, 5, 6 or 10, ends up here.
                ErrorMessage = string.Format( "{0} [MOVS={1}][IMOK=0x{2:X4}]", err, (int)Model.MovementStatus.Value, (int)Model.IdentMOKStatus.Value );
            }

            // Every final code lands here; only success moves the highlight on, anything else puts
            // it back on the calibration step for a retry.
            HighlightedStep = State == CalibrationState.Finalized ? ProcessSteps.Next : ProcessSteps.Determine;

            // All error branches end with Aborted, which also re-enables Start and disables
            // Cancel.
            if( State != CalibrationState.Finalized )
            {
                // Set calibration state
                State = CalibrationState.Aborted;
            }

            // The subscription lasts from Start until the first final code.
            Model.MovementStatus.PropertyChanged -= OnMovementStatusChanged;
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #region ÖFFENTLICHE METHODEN

        public override void ValidateData()
        {
            // Only a finished calibration passes.
            IsValidated = (State == CalibrationState.Finalized);
        }

        public override void ApplyData()
        {
            HighlightedStep = ProcessSteps.None;

            base.ApplyData();
        }

        public override void Reset()
        {
            // Returns to the initial state of a fresh page before the base reset.
            HighlightedStep = ProcessSteps.Determine;
            State = CalibrationState.Idle;

            base.Reset();
        }

        #endregion
    }
}
