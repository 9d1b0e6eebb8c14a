/*
 * Edits the reference run setup of a drive and keeps it in step, in both directions, with a model
 * obtained from the service. Method, direction and zero pulse chosen through the combo lists are
 * encoded by the OnPropertyChanged override into one signed integer in Model.ReferenceMethod, and
 * model change events decode that integer back into the properties. Switch type and threshold flag
 * are kept as single bits of model bitfields. Encoder status bits and motor data drive read-only
 * flags. Five commands, each enabled only while the connection status is 1, start or stop the run
 * or save, load or delete the encoder null point after a confirmation prompt.
 */
using System.Collections.Generic;
using System.Windows.Input;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.Positioning
{
    /// <summary>
    ///    Defines the reference method of a movement.
    /// </summary>
    public class ReferenceDrive : FunctionalPage
    {
        /// <summary>
        /// Direction of the run. In SetReferenceMethod it picks one code out of each pair.
        /// </summary>
        public enum ReferenceTypes
        {
            Negative,
            Positive
        }

        /// <summary>
        /// Listed in AvailableMethods in this order. NoDrive also absorbs every model code that
        /// RefreshReferenceMethod does not recognise.
        /// </summary>
        public enum ReferenceMethods
        {
            LimitStop,
            EndSwitch,
            ReferenceSwitch,
            NoDrive
        }

        /// <summary>
        ///    Defines whether a reference switch is of type "opener" or "closer".
        /// </summary>
        public enum ReferenceSwitchTypes
        {
            Opener,
            Closer
        }

        /// <summary>
        /// Commands shared across instances, each looked up from the resources once.
        /// InitializeCommandBindings attaches this instance's handlers and enablement checks to
        /// them.
        /// </summary>
        private static readonly ICommand ReferenceDriveSaveNullPointCommand =
            GetResource<ICommand>("ReferenceDriveSaveNullPointCommand");

        private static readonly ICommand ReferenceDriveLoadNullPointCommand =
            GetResource<ICommand>("ReferenceDriveLoadNullPointCommand");

        private static readonly ICommand ReferenceDriveDeleteNullPointCommand =
            GetResource<ICommand>("ReferenceDriveDeleteNullPointCommand");

        private static readonly ICommand ReferenceDriveStartCommand =
            GetResource<ICommand>("ReferenceDriveStartCommand");

        private static readonly ICommand ReferenceDriveStopCommand = GetResource<ICommand>("ReferenceDriveStopCommand");
        /// <summary>
        /// Together with _referenceType and IsZeroPulse, this field determines the single code
        /// SetReferenceMethod writes to the model.
        /// </summary>
        private ReferenceMethods _referenceMethod;

        private ReferenceSwitchTypes _referenceSwitchType;
        private ReferenceTypes _referenceType;
        private IServiceInterface _service;

        private bool _isThresholdActive;

        private bool _isZeroPulse;

        private bool _EncoderEEPROMExists;

        private bool _EncoderInitialized;

        private bool _hasAbsoluteEncoder;

        /// <summary>
        /// Derived flags recomputed from _referenceMethod whenever the method is encoded or
        /// decoded. They are not chosen by the user.
        /// </summary>
        private bool _isMethodLimitStop = false;

        private bool _isMethodReferenceSwitch = false;

        /// <summary>
        /// Supplies the clearance warning that must be confirmed before each encoder null point
        /// command.
        /// </summary>
        private MessageModel _messageModel;

        private bool _ParameterLoaded;

        private bool _ParametersExist;

        #region Properties

        /// <summary>
        /// Combo list sources, built once in the constructor with translated labels.
        /// </summary>
        public IEnumerable<ComboBoxEntry<ReferenceMethods>> AvailableMethods { get; private set; }

        public IEnumerable<ComboBoxEntry<ReferenceSwitchTypes>> AvailableSwitchTypes { get; private set; }

        public IEnumerable<ComboBoxEntry<ReferenceTypes>> AvailableTypes { get; private set; }

        /// <summary>
        /// Each setter in this region raises a notification only on a real change. Because the
        /// OnPropertyChanged override writes to the model, this guard also prevents a model write
        /// when decoding yields the value already held.
        /// </summary>
        public ReferenceTypes ReferenceType
        {
            get { return _referenceType; }
            set
            {
                if (_referenceType != value)
                {
                    _referenceType = value;
                    OnPropertyChanged(() => ReferenceType);
                }
            }
        }

        public ReferenceMethods ReferenceMethod
        {
            get { return _referenceMethod; }
            set
            {
                if (_referenceMethod != value)
                {
                    _referenceMethod = value;
                    OnPropertyChanged(() => ReferenceMethod);
                }
            }
        }

        public ReferenceSwitchTypes ReferenceSwitchType
        {
            get { return _referenceSwitchType; }
            set
            {
                if (_referenceSwitchType != value)
                {
                    _referenceSwitchType = value;
                    OnPropertyChanged(() => ReferenceSwitchType);
                }
            }
        }

        public bool IsThresholdActive
        {
            get { return _isThresholdActive; }
            set
            {
                if (_isThresholdActive != value)
                {
                    _isThresholdActive = value;
                    OnPropertyChanged(() => IsThresholdActive);
                }
            }
        }

        public bool IsZeroPulse
        {
            get { return _isZeroPulse; }
            set
            {
                if (_isZeroPulse != value)
                {
                    _isZeroPulse = value;
                    OnPropertyChanged(() => IsZeroPulse);
                }
            }
        }

        /// <summary>
        /// If true the method is set to limit stop
        /// </summary>
        public bool IsMethodLimitStop
        {
            get { return _isMethodLimitStop; }
            set
            {
                if (_isMethodLimitStop != value)
                {
                    _isMethodLimitStop = value;
                    OnPropertyChanged(() => IsMethodLimitStop);
                }
            }
        }

        public bool IsMethodReferenceSwitch
        {
            get { return _isMethodReferenceSwitch; }
            set
            {
                if (_isMethodReferenceSwitch != value)
                {
                    _isMethodReferenceSwitch = value;
                    OnPropertyChanged(() => IsMethodReferenceSwitch);
                }
            }
        }

        /// <summary>
        /// Set by OnDataLoaded and OnMotorChanged, which differ when no motor is known:
        /// OnDataLoaded falls back to god mode and OnMotorChanged to false.
        /// </summary>
        public bool HasAbsoluteEncoder
        {
            get
            {
                return _hasAbsoluteEncoder;
            }
            set
            {
                if (_hasAbsoluteEncoder != value)
                {
                    _hasAbsoluteEncoder = value;
                    OnPropertyChanged(() => HasAbsoluteEncoder);
                }
            }
        }

        /// <summary>
        /// This and the next three flags are set only by EncoderStatus_PropertyChanged, each time
        /// the encoder status changes.
        /// </summary>
        public bool ParameterLoaded
        {
            get
            {
                return _ParameterLoaded;
            }
            set
            {
                if(_ParameterLoaded != value)
                {
                    _ParameterLoaded = value;
                    OnPropertyChanged(() => ParameterLoaded);
                }
            }
        }

        public bool EncoderInitialized
        {
            get
            {
                return _EncoderInitialized;
            }
            set
            {
                if(_EncoderInitialized != value)
                {
                    _EncoderInitialized = value;
                    OnPropertyChanged(() => EncoderInitialized);
                }
            }
        }

        public bool EncoderEEPROMExists
        {
            get
            {
                return _EncoderEEPROMExists;
            }
            set
            {
                if(_EncoderEEPROMExists != value)
                {
                    _EncoderEEPROMExists= value;
                    OnPropertyChanged(() => EncoderEEPROMExists);
                }
            }
        }

        public bool ParametersExist
        {
            get
            {
                return _ParametersExist;
            } 
            set
            {
                if(_ParametersExist != value)
                {
                    _ParametersExist = value;
                    OnPropertyChanged(() => ParametersExist);
                }
            }
        }

        /// <summary>
        /// Typed view of the model that was passed to the base constructor.
        /// </summary>
        public new item.FenriVo.Models.Positioning.ReferenceDrive Model
        {
            get { return (item.FenriVo.Models.Positioning.ReferenceDrive)base.Model; }
        }
        #endregion Properties

        /// <summary>
        /// Commands are registered before _service is assigned. This works because their handlers
        /// read _service only when they run.
        /// </summary>
        public ReferenceDrive(IServiceInterface service, MessageModel messageModel) : base(service.GetReferenceDrive())
        {
            _messageModel = messageModel;
            Title = new TranslatedString("Title_ReferenceDrive");
            HelpResource = "PositioningReferenceDriveHelp";

            InitializeCommandBindings();

            _service = service;
            // No initial call is made here, so HasAbsoluteEncoder stays false until the first
            // DataLoaded event or motor change.
            _service.DataLoaded += OnDataLoaded;

            AvailableMethods =
                new List<ComboBoxEntry<ReferenceMethods>>
                {
                    new ComboBoxEntry<ReferenceMethods>(new TranslatedString("Text_LimitStop"),
                                                        ReferenceMethods.LimitStop),
                    new ComboBoxEntry<ReferenceMethods>(new TranslatedString("Text_EndSwitch"),
                                                        ReferenceMethods.EndSwitch),
                    new ComboBoxEntry<ReferenceMethods>(new TranslatedString("Text_ReferenceSwitch"),
                                                        ReferenceMethods.ReferenceSwitch),
                    new ComboBoxEntry<ReferenceMethods>(new TranslatedString("Text_NoDrive"), ReferenceMethods.NoDrive)
                };

            AvailableSwitchTypes =
                new List<ComboBoxEntry<ReferenceSwitchTypes>>
                {
                    new ComboBoxEntry<ReferenceSwitchTypes>(new TranslatedString("Text_ReferenceSwitch_Opener"),
                                                            ReferenceSwitchTypes.Opener),
                    new ComboBoxEntry<ReferenceSwitchTypes>(new TranslatedString("Text_ReferenceSwitch_Closer"),
                                                            ReferenceSwitchTypes.Closer),
                };

            AvailableTypes =
                new List<ComboBoxEntry<ReferenceTypes>>
                {
                    new ComboBoxEntry<ReferenceTypes>(new TranslatedString("Text_Negative"), ReferenceTypes.Negative),
                    new ComboBoxEntry<ReferenceTypes>(new TranslatedString("Text_Positive"), ReferenceTypes.Positive)
                };

            // RefreshReferenceMethod must come first, because ReadReferenceSwitchType checks
            // _referenceMethod. Both run before the model subscriptions below, so any model writes
            // they trigger do not come back into OnModelChanged.
            RefreshReferenceMethod();
            ReadReferenceSwitchType();

            Model.ReferenceMethod.PropertyChanged += OnModelChanged;
            Model.ThresholdActive.PropertyChanged += OnModelChanged;
            Model.ReferenceSwitchType.PropertyChanged += OnModelChanged;
            // Encoder status and product data have their own handlers. The other three model
            // members share OnModelChanged, which tells them apart by sender.
            Model.EncoderStatus.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EncoderStatus_PropertyChanged);
            Model.ProductData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ProductDataChanged);
        }

        /// <summary>
        /// All five commands share one enablement rule: Model.ConnectionStatus.Value must equal 1,
        /// and any other value disables them all.
        /// </summary>
        private void InitializeCommandBindings()
        {
            CommandHandler.Register(ReferenceDriveStartCommand,
                                    () => Model.ConnectionStatus.Value == 1,
                                    ReferenceDriveStart);

            CommandHandler.Register(ReferenceDriveStopCommand,
                                    () => Model.ConnectionStatus.Value == 1,
                                    ReferenceDriveStop);

            CommandHandler.Register(ReferenceDriveSaveNullPointCommand,
                                     () => Model.ConnectionStatus.Value == 1,
                                     SaveNullPointInEncoder);

            CommandHandler.Register(ReferenceDriveLoadNullPointCommand,
                                     () => Model.ConnectionStatus.Value == 1,
                                     LoadNullPointFromEncoder);

            CommandHandler.Register(ReferenceDriveDeleteNullPointCommand,
                                     () => Model.ConnectionStatus.Value == 1,
                                     DeleteNullPointFromEncoder);
        }

        /// <summary>
        /// Encodes method, direction and zero pulse into one model code. Examples: LimitStop,
        /// Positive, no zero pulse gives -18; EndSwitch, Negative, zero pulse gives 1;
        /// ReferenceSwitch, Negative, zero pulse gives 11. NoDrive gives 34 whatever the direction
        /// or pulse.
        /// </summary>
        private void SetReferenceMethod()
        {
            IsMethodLimitStop = _referenceMethod == ReferenceMethods.LimitStop;
            IsMethodReferenceSwitch = _referenceMethod == ReferenceMethods.ReferenceSwitch;

            // Stays 0 only if _referenceMethod holds a value outside the four enum members.
            int methodValue = 0;
            switch (_referenceMethod)
            {
                case ReferenceMethods.LimitStop:
                    if (IsZeroPulse == false)
                    {
                        methodValue = (_referenceType == ReferenceTypes.Positive) ? -18 : -17;
                    }
                    else
                    {
                        methodValue = (_referenceType == ReferenceTypes.Positive) ? -2 : -1;
                    }
                    break;

                case ReferenceMethods.EndSwitch:
                    if (IsZeroPulse == false)
                    {
                        methodValue = (_referenceType == ReferenceTypes.Positive) ? 18 : 17;
                    }
                    else
                    {
                        methodValue = (_referenceType == ReferenceTypes.Positive) ? 2 : 1;
                    }
                    break;

                case ReferenceMethods.ReferenceSwitch:
                    if (IsZeroPulse == false)
                    {
                        methodValue = (_referenceType == ReferenceTypes.Positive) ? 23 : 27;
                    }
                    else
                    {
                        methodValue = (_referenceType == ReferenceTypes.Positive) ? 7 : 11;
                    }
                    break;

                case ReferenceMethods.NoDrive:
                    methodValue = 34;
                    break;
            }

            Model.ReferenceMethod.Value = methodValue;
        }

        /// <summary>
        /// Inverse of SetReferenceMethod. Example: 7 decodes to ReferenceSwitch with zero pulse and
        /// Positive direction. An unlisted code such as 0 or 34 gives NoDrive, no zero pulse and
        /// Negative direction.
        /// </summary>
        private void RefreshReferenceMethod()
        {
            int value = Model.ReferenceMethod.Value;

            // Set ref method
            if (value == -17 || value == -18 || value == -1 || value == -2)
                ReferenceMethod = ReferenceMethods.LimitStop;
            else if (value == 17 || value == 18 || value == 1 || value == 2)
                ReferenceMethod = ReferenceMethods.EndSwitch;
            else if (value == 27 || value == 23 || value == 11 || value == 7)
                ReferenceMethod = ReferenceMethods.ReferenceSwitch;
            else
                ReferenceMethod = ReferenceMethods.NoDrive;

            // Set directly as well, because the ReferenceMethod setter does nothing when the
            // method is unchanged. An example is the first call when the model already holds a
            // LimitStop code and the field still has its default, LimitStop.
            IsMethodLimitStop = _referenceMethod == ReferenceMethods.LimitStop;
            IsMethodReferenceSwitch = _referenceMethod == ReferenceMethods.ReferenceSwitch;

            // Set pulse
            IsZeroPulse = value == -2 || value == -1 || value == 2 || value == 1 || value == 7 || value == 11;

            // Set direction
            if (value == -18 || value == -2 || value == 18 || value == 2 || value == 23 || value == 7)
                ReferenceType = ReferenceTypes.Positive;
            else
                ReferenceType = ReferenceTypes.Negative;
        }

        /// <summary>
        /// Only entry 3 of the model's switch type bitfield is written, true for Opener and false
        /// for Closer. ReadReferenceSwitchType reads the same entry.
        /// </summary>
        private void SetReferenceSwitchType()
        {
            Model.ReferenceSwitchType.Values[3] = ReferenceSwitchType == ReferenceSwitchTypes.Opener;
        }

        /// <summary>
        /// The switch type is read only while the method is ReferenceSwitch; otherwise
        /// ReferenceSwitchType keeps its last value. A set bit 3 yields Opener, a cleared one Closer,
        /// in one assignment, so reading the model never writes it.
        /// </summary>
        private void ReadReferenceSwitchType()
        {
            if (_referenceMethod == ReferenceMethods.ReferenceSwitch)
            {
                ReferenceSwitchType = Model.ReferenceSwitchType.Values[3] ? ReferenceSwitchTypes.Opener : ReferenceSwitchTypes.Closer;
            }
        }

        /// <summary>
        /// Reads the whole value stored under key 256, then sets or clears only the bit worth 256
        /// and writes the whole value back, so other bits survive. Example: 0x5 with the threshold
        /// active becomes 0x105, and inactive turns 0x105 back into 0x5.
        /// </summary>
        private void SetThresholdStatus()
        {
            uint bitfield = Model.ThresholdActive.Values[256];

            if (IsThresholdActive)
                bitfield = bitfield | (uint)System.Math.Pow(2, 8);
            else
                bitfield = bitfield & (uint)(0xFFFFFFFF - System.Math.Pow(2, 8));

            Model.ThresholdActive.Values[256] = bitfield;
        }

        /// <summary>
        /// True exactly when the bit worth 256 is set in the value stored under key 256.
        /// </summary>
        private void ReadThresholdStatus()
        {
            uint bitfield = Model.ThresholdActive.Values[256];
            IsThresholdActive = ((bitfield & (uint)System.Math.Pow(2, 8)) != 0);
        }

        /// <summary>
        /// The service call runs only after the user confirms the clearance warning, and cancelling
        /// returns without contacting the service. The load and delete handlers below follow the
        /// same pattern.
        /// </summary>
        private async void SaveNullPointInEncoder()
        {
            bool proceed = await _messageModel.ShowClearanceWarningMessage();
            if (!proceed)
            {
                return;
            }
            _service.SaveNullPointInEncoder();
        }

        private async void LoadNullPointFromEncoder()
        {
            bool proceed =await _messageModel.ShowClearanceWarningMessage();
            if (!proceed)
            {
                return;
            }
            _service.LoadNullPointFromEncoder();
        }

        private async void DeleteNullPointFromEncoder()
        {
            bool proceed = await _messageModel.ShowClearanceWarningMessage();
            if (!proceed)
            {
                return;
            }
            _service.DeleteNullPointFromEncoder();
        }

        /// <summary>
        /// Runs for every property notification of this view model. Method, direction or pulse
        /// changes re-encode the model code, the switch type writes entry 3, and the threshold flag
        /// writes its bit. The base call still raises the notification for the bindings.
        /// </summary>
        protected override void OnPropertyChanged(PropertyName property)
        {
            if (property.Equals(() => ReferenceMethod) ||
                property.Equals(() => ReferenceType) ||
                property.Equals(() => IsZeroPulse))
            {
                SetReferenceMethod();
            }

            if (property.Equals(() => ReferenceSwitchType))
            {
                SetReferenceSwitchType();
            }

            if (property.Equals(() => IsThresholdActive))
            {
                SetThresholdStatus();
            }

            base.OnPropertyChanged(property);
        }

        /// <summary>
        /// Dispatches model events by sender identity and property name. Only ReferenceMethod's
        /// Value and the Values of ThresholdActive and ReferenceSwitchType are handled, and
        /// everything else is ignored.
        /// </summary>
        private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender == Model.ReferenceMethod &&
                e.PropertyName.Equals("Value"))
            {
                RefreshReferenceMethod();
            }

            else if (sender == Model.ThresholdActive &&
                     e.PropertyName.Equals("Values"))
            {
                ReadThresholdStatus();
            }

            else if (sender == Model.ReferenceSwitchType &&
                     e.PropertyName.Equals("Values"))
            {
                ReadReferenceSwitchType();
            }
        }

        /// <summary>
        /// Recomputes four flags from the encoder status on every change. ParameterLoaded needs the
        /// whole bitmask to equal 32769 exactly, so one extra set bit makes it false. Entry 28 set
        /// means no parameters exist. Any of entries 18, 19, 25 or 27 set means the encoder is not
        /// initialized. Entry 0 decides EncoderEEPROMExists.
        /// </summary>
        private void EncoderStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Model.EncoderStatus.Values.GetBitmask() == 32769) // "1000 0000 0000 0001" 
            {
                ParameterLoaded = true;
            }
            else
            {
                ParameterLoaded = false;
            }

            if (Model.EncoderStatus.Values[28])
            {
                ParametersExist = false;
            }
            else
            {
                ParametersExist = true;
            }

            if (Model.EncoderStatus.Values[18] || Model.EncoderStatus.Values[27] || Model.EncoderStatus.Values[25] || Model.EncoderStatus.Values[19])
            {
                EncoderInitialized = false;
            }
            else
            {
                EncoderInitialized = true;
            }

            if (Model.EncoderStatus.Values[0] == false)
            {
                EncoderEEPROMExists = false;
            }
            else
            {
                EncoderEEPROMExists = true;
            }
        }
        
        /// <summary>
        /// Only a change to the Motor property is acted on. Other product data changes are ignored.
        /// </summary>
        private void ProductDataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Motor")
            {
                OnMotorChanged(Model.ProductData.Motor);
            }
        }

        #region IViewModel Members
        
        /// <summary>
        /// Queries the service for the current motor. If there is none, HasAbsoluteEncoder simply
        /// follows the god mode flag.
        /// </summary>
        private void OnDataLoaded()
        {
            MotorData motorData = _service.GetCurrentMotor();

            if (motorData != null)
            {
                HasAbsoluteEncoder = motorData.HasAbsoluteEncoder || Options.IsGodModeActive;
            }
            else
            {
                HasAbsoluteEncoder = Options.IsGodModeActive;
            }
        }
        
        #endregion IViewModel Members

        /// <summary>
        /// A null motor gives false here even in god mode. Otherwise the result is the motor's flag
        /// or god mode.
        /// </summary>
        private void OnMotorChanged(MotorData motorData)
        {
            if (motorData == null)
            {
                HasAbsoluteEncoder = false;
            }
            else
            {
                HasAbsoluteEncoder = motorData.HasAbsoluteEncoder || Options.IsGodModeActive;
            }
        }

        #region Commands

        /// <summary>
        /// Start and stop send the same arguments, three zeros and true, and differ only in the
        /// movement mode.
        /// </summary>
        private void ReferenceDriveStart()
        {
            _service.SendMovementCommand(MovementMode.StartReferencingProcess, 0, 0, 0, true);
        }

        private void ReferenceDriveStop()
        {
            _service.SendMovementCommand(MovementMode.NormalStop, 0, 0, 0, true);
        }

        #endregion Commands
    }
}
