/*
 * Wizard page view model that shows which motor the model has selected, with its contact type and
 * rotation direction, next to the unit's own temperature monitoring and direction read from the
 * model. The constructor computes all three displays once and then subscribes OnModelChanged to
 * TemperatureData, Direction and SelectedMotor. Each display is then recomputed when its model
 * value changes. A determination run writes 14 to the movement value and routes MovementStatus
 * changes through the same handler to MonitorMovementStatus. That method clears
 * IsDeterminingMotorData and sets IsMotorDataDetermined from the result. Validation follows
 * IsMotorDataDetermined, and ApplyData hands over to the service.
 */
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using LanriRen.AFW.Shared.Dialogs;
using LanriRen.AFW.Shared.Translation;
using LanriRen.AFW.Wpf.Translation;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Services;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperation
{
    public class MotorDataSelection : WizardPage
    {
        #region STATIC FELDER

        /// <summary>
        /// Shared translated labels; the selected-motor display and the unit display use the same
        /// instances.
        /// </summary>
        private static readonly TranslatedString _openingContact       = new TranslatedString( "Label_DigitalTemperatureType_Opener" );
        private static readonly TranslatedString _closingContact       = new TranslatedString( "Label_DigitalTemperatureType_Closer" );
        private static readonly TranslatedString _rightDirection       = new TranslatedString( "Text_MotorDirection_Right" );
        private static readonly TranslatedString _leftDirection        = new TranslatedString( "Text_MotorDirection_Left" );

        private static readonly ICommand         InitializeMotorDataCommand = GetResource<ICommand>( "InitializeMotorDataCommand" );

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

        private ProcessSteps _highlightedStep;
        /// <summary>
        /// True only between InitializeMotorData and the final movement status.
        /// </summary>
        private bool _isDeterminingMotorData;
        /// <summary>
        /// Set by SetSelectedMotorData, MonitorMovementStatus and Reset; it is the sole input to
        /// ValidateData.
        /// </summary>
        private bool _isMotorDataDetermined;

        private MotorData _selectedMotorData;

        private TranslatedString _selectedRotationalDirection;
        private TranslatedString _selectedDigitalMonitoring;
        private TranslatedString _unitRotationalDirection;
        private TranslatedString _unitDigitalMonitoring;
        private IServiceInterface _service;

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

        /// <summary>gibt an ob gerade die Motordaten ermittelt werden (ips arbeitet)</summary>
        public bool IsDeterminingMotorData
        {
            get { return _isDeterminingMotorData; }
            set
            {
                _isDeterminingMotorData = value;
                OnPropertyChanged(() => IsDeterminingMotorData );
            }
        }

        /// <summary>gibt an, ob die Motordaten bereits ermittelt wurden</summary>
        public bool IsMotorDataDetermined
        {
            get { return _isMotorDataDetermined; }
            set
            {
                _isMotorDataDetermined = value;
                OnPropertyChanged(() => IsMotorDataDetermined );
            }
        }

        #endregion

        #region ÖFFENTLICHE EIGENSCHAFTEN

        /// <summary>aktuell ausgewählter Motor</summary>
        public MotorData SelectedMotorData
        {
            get { return _selectedMotorData; }
            set
            {
                _selectedMotorData = value;
                OnPropertyChanged( () => SelectedMotorData );
            }
        }

        /// <summary>zur aktuellen Ausgewählten Rotationsrichtung gehörender Eintrag</summary>
        public TranslatedString SelectedRotationalDirection
        {
            get { return _selectedRotationalDirection; }
            set
            {
                _selectedRotationalDirection = value;
                OnPropertyChanged( () => SelectedRotationalDirection );
            }
        }

        /// <summary>zur aktuellen ausgewählten Digitalüberwachung gehörender Eintrag </summary>
        public TranslatedString SelectedDigitalMonitoring
        {
            get { return _selectedDigitalMonitoring; }
            set
            {
                _selectedDigitalMonitoring = value;
                OnPropertyChanged( () => SelectedDigitalMonitoring );
            }
        }

        // anzuzeigende Daten aus dem DAM

        /// <summary>Technologischer Name der Rotationsrichtung</summary>
        public TranslatedString UnitRotationalDirection
        {
            get { return _unitRotationalDirection; }
            set
            {
                _unitRotationalDirection = value;
                OnPropertyChanged( () => UnitRotationalDirection );
            }
        }

        /// <summary>Technologischer Eintrag für Typ der Digitalüberwachung</summary>
        public TranslatedString UnitDigitalMonitoring
        {
            get { return _unitDigitalMonitoring; }
            set
            {
                _unitDigitalMonitoring = value;
                OnPropertyChanged( () => UnitDigitalMonitoring );
            }
        }

        #endregion

        #region PRIVATE EIGENSCHAFTEN

        /// <summary>Referenz auf die <see cref="Models.InitialOperation.MotorDataSelection">DAM</see></summary>
        private new Models.InitialOperation.MotorDataSelection Model
        {
            // Hides the base Model with the page's concrete model type; the cast assumes the
            // service returned that type.
            get { return (Models.InitialOperation.MotorDataSelection) base.Model; }
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// The three Set calls run before the subscriptions so the page starts with the model's
        /// current values.
        /// </summary>
        public MotorDataSelection(IServiceInterface service) : base( service.GetMotorDataSelection() )
        {
            Title = new TranslatedString( "Title_MotorDataSelection" );
            HelpResource = "InitialOperationMotorDataSelectionHelp";

            SetUnitTemperatureMonitoring();
            SetUnitRotationalDirection();
            SetSelectedMotorData();

            InitializeCommandBindings();

            Model.TemperatureData.PropertyChanged += OnModelChanged;
            Model.Direction.PropertyChanged += OnModelChanged;
            Model.SelectedMotor.PropertyChanged += OnModelChanged;
            // Only ApplyData uses the service, after construction.
            _service = service;
        }

        #endregion

        #region PRIVATE METHODEN

        private void InitializeCommandBindings()
        {
        }

        /// <summary>
        /// Dispatches by sender reference; the checks are independent ifs, so each matching source
        /// is handled.
        /// </summary>
        private void OnModelChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only process value changes.
            if( e.PropertyName != "Value" ) return;

            if( sender== Model.TemperatureData )
            {
                SetUnitTemperatureMonitoring();
            }

            if( sender == Model.Direction )
            {
                SetUnitRotationalDirection();
            }

            if( sender == Model.SelectedMotor )
            {
                SetSelectedMotorData();
            }

            // MovementStatus only reaches this handler while InitializeMotorData's subscription is
            // active.
            if( sender == Model.MovementStatus )
            {
                MonitorMovementStatus();
            }
        }

        // Only display set motor data! 
        private void SetSelectedMotorData()
        {            
            // Set default values.            
            HighlightedStep = ProcessSteps.Determine;
            // These defaults stay in place when no motor matches the model's selection.
            IsMotorDataDetermined = false;

            // a LINQ linear search and assign of the correct item
            SelectedMotorData = Model.AvailableMotors.SingleOrDefault( x => x.ItemNumber == Model.SelectedMotor.Value );

            // only if a motor was found
            if( SelectedMotorData != null )
            {
                // SingleOrDefault above returns null when no ItemNumber matches and throws
                // InvalidOperationException if several do, so a match here is exactly one motor.
                HighlightedStep = ProcessSteps.Next;
                IsMotorDataDetermined = true;
                SetSelectedMotorDetails();
            }
        }

        // make data available
        private void SetSelectedMotorDetails()
        {
            // block opening and closing contact definition
            SelectedDigitalMonitoring = null;

            // A motor without digital temperature monitoring leaves the contact type null.
            if( SelectedMotorData.DigitalTemperature )
            {
                // DigitalTemperatureType true means opening contact, false closing contact.
                SelectedDigitalMonitoring = SelectedMotorData.DigitalTemperatureType ? _openingContact : _closingContact;
            }

            // Direction true shows left, false shows right.
            SelectedRotationalDirection = SelectedMotorData.Direction ? _leftDirection : _rightDirection;
        }

        private void SetUnitTemperatureMonitoring()
        {
            // Cleared first so the display stays empty when monitoring is off.
            UnitDigitalMonitoring = null;

            // if the digital temperature switch has been activated, i.e.IPS is active
            if( Model.TemperatureData.Values[7] )
            {
                // Example: Values[7] true and Values[4] false gives closing contact; Values[7]
                // false gives null whatever Values[4] holds.
                UnitDigitalMonitoring = Model.TemperatureData.Values[4] ? _openingContact : _closingContact;
            }
        }

        private void SetUnitRotationalDirection()
        {
            // Only the value 1 shows left; 0 and every other value show right.
            UnitRotationalDirection = Model.Direction.Value == 1 ? _leftDirection : _rightDirection;
        }

        /// <summary>
        /// Code 1 returns early, leaving the run flagged and subscribed; code 2 succeeds, and every
        /// other code resets the page to the determine step.
        /// </summary>
        private void MonitorMovementStatus()
        {
            // determine motor data is running
            if( Model.MovementStatus.Value == 1 )
            {
                return;
            }
            // determine motor data finished with success { if success:}
            else if( Model.MovementStatus.Value == 2 )
            {
                HighlightedStep = ProcessSteps.Next;
                IsMotorDataDetermined = true;
                Model.MovementStatus.PropertyChanged -= OnModelChanged;
            }

            // not successful
            if( Model.MovementStatus.Value != 2 )
            {
                // Any code other than 1 and 2 counts as failure, so the motor data is marked
                // undetermined even if a motor was selected before.
                HighlightedStep = ProcessSteps.Determine;
                IsMotorDataDetermined = false;
            }

            // Reached for every final code; it ends the run and lets CanInitializeMotordata return
            // true again.
            IsDeterminingMotorData = false;
            Model.MovementStatus.PropertyChanged -= OnModelChanged;

            // Buttons re-query CanExecute now that the run is over.
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanInitializeMotordata()
        {
            // Blocks a second run while one is in progress.
            return !IsDeterminingMotorData;
        }

        // method of the view Model in deterimining the motors...
        private void InitializeMotorData()
        {
            // Clears the highlight and marks the run before subscribing, then subscribes before
            // writing so status changes from the write are caught.
            HighlightedStep = ProcessSteps.None;
            IsDeterminingMotorData = true;
            Model.MovementStatus.PropertyChanged += OnModelChanged;
            Model.Movement.Value = 14;
        }

        #endregion

        #region ÖFFENTLICHE METHODEN

        public override void ValidateData()
        {
            // The page is valid only once motor data counts as determined.
            IsValidated = IsMotorDataDetermined;
        }

        public override void ApplyData()
        {
            HighlightedStep = ProcessSteps.None;

            // Hands over to the service's ApplyMotorData instead of base.ApplyData.
            _service.ApplyMotorData();
        }

        public override void Reset()
        {
            // Example: with a matched motor, Reset restores determined and Next; with none, it
            // gives undetermined and Determine.
            IsMotorDataDetermined = SelectedMotorData != null;
            HighlightedStep = IsMotorDataDetermined ? ProcessSteps.Next : ProcessSteps.Determine;

            base.Reset();
        }

        #endregion
    }
}
