/*
 * Final wizard page that summarises the referencing setup read from the model and offers test
 * referencing plus jog and stop commands. Change events from model values feed the display
 * properties. A reference method change refreshes the method, direction and zero-pulse texts and
 * IsPositive, then the positions. Changes to offset, usable distance, safety distance or actual
 * position recompute NullPosition and ActualPosition, using direction-dependent formulas. Raw
 * codes for the tech module, FSM type and reference trigger become labels, and the limit switch
 * value selects the usable-distance text, which is also retranslated on a culture change. Movement
 * commands go to the service and are enabled only while connected.
 */
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Models.System;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System.Collections.Generic;
using System.Windows.Input;
using LanriRen.AFW.Wpf;
using System;
using System.ComponentModel;
using ReferenceMethodType = item.FenriVo.Services.ReferenceMethod;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class FinalizeWizard : WizardPage
    {
        public enum ReferenceMethods
        {
            LimitStop = 0,
            EndSwitch = 1,
            ReferenceSwitch = 2,
            NoDrive = 3
        };

        public enum ReferenceTypes
        {
            Negative = 0,
            Positive = 1
        };

        public MotorSettings MotorSettings { get; private set; }

        private double _NullPosition;
        /// <summary>
        /// Changes of 0.1 or less are ignored without notification: from 10.0, setting 10.05 keeps
        /// 10.0, while 10.2 is stored. ActualPosition below uses the same threshold.
        /// </summary>
        public double NullPosition
        {
            get { return _NullPosition; }
            set
            {
                if (Math.Abs(_NullPosition - value) > 0.1)
                {
                    _NullPosition = value;
                    OnPropertyChanged(() => NullPosition);
                }
            }
        }

        private double _ActualPosition;
        public double ActualPosition
        {
            get { return _ActualPosition; }
            set
            {
                if (Math.Abs(_ActualPosition - value) > 0.1)
                {
                    _ActualPosition = value;
                    OnPropertyChanged(() => ActualPosition);
                }
            }
        }

        public ICommand TestReferencingCommand { get; } = new RoutedCommand();

        /// <summary>
        /// Static, so they are resolved from resources once per type and shared by all instances;
        /// each instance registers its own handlers in InitializeCommandBindings.
        /// </summary>
        static readonly ICommand TestDriveJogForwardCommand = GetResource<ICommand>("TestDriveJogForwardCommand");
        static readonly ICommand TestDriveJogBackwardCommand = GetResource<ICommand>("TestDriveJogBackwardCommand");
        static readonly ICommand TestDriveStopCommand = GetResource<ICommand>("TestDriveStopCommand");

        /// <summary>
        /// Holds text that is already translated, unlike the TranslatedString properties, which is
        /// why it is recomputed on a culture change.
        /// </summary>
        private string _UsableText;
        public string UsableText
        {
            get { return _UsableText; }
            private set
            {
                if (_UsableText != value)
                {
                    _UsableText = value;
                    OnPropertyChanged(() => UsableText);
                }
            }
        }

        private bool _ShowEndswitchView;

        /// <summary>
        /// This setter and the ones after it notify on every assignment, with no equality check.
        /// </summary>
        public bool ShowEndswitchView
        {
            get { return _ShowEndswitchView; }
            private set { _ShowEndswitchView = value; OnPropertyChanged(() => ShowEndswitchView); }
        }

        private bool _isPositive;

        public bool IsPositive
        {
            get { return _isPositive; }
            private set { _isPositive = value; OnPropertyChanged(() => IsPositive); }
        }

        private TranslatedString _direction;

        public TranslatedString Direction
        {
            get { return _direction; }
            set { _direction = value; OnPropertyChanged(() => Direction); }
        }

        private TranslatedString _referenceMethod;

        public TranslatedString ReferenceMethod
        {
            get { return _referenceMethod; }
            set { _referenceMethod = value; OnPropertyChanged(() => ReferenceMethod); }
        }

        private bool _isZeroPulse;

        public bool IsZeroPulse
        {
            get { return _isZeroPulse; }
            set { _isZeroPulse = value; OnPropertyChanged(() => IsZeroPulse); }
        }

        private TranslatedString _referenceTrigger;

        public TranslatedString ReferenceTrigger
        {
            get { return _referenceTrigger; }
            set { _referenceTrigger = value; OnPropertyChanged(() => ReferenceTrigger); }
        }

        /// <summary>
        /// Maps raw trigger codes to labels. The keys are 0 and single-bit values, for example 2,
        /// 4, 16 and 2097152, and a code that is not listed leaves ReferenceTrigger unchanged.
        /// </summary>
        public Dictionary<int, TranslatedString> ReferenceTriggers { get; private set; }

        private TranslatedString _setupTechModuleText;

        public TranslatedString SetupTechModuleText
        {
            get { return _setupTechModuleText; }
            set { _setupTechModuleText = value; OnPropertyChanged(() => SetupTechModuleText); }
        }

        private bool _isProfibusOrProfinet;

        public bool IsProfibusOrProfinet
        {
            get { return _isProfibusOrProfinet; }
            set { _isProfibusOrProfinet = value; OnPropertyChanged(() => IsProfibusOrProfinet); }
        }

        private string _safetyModule;

        public string SafetyModule
        {
            get { return _safetyModule; }
            set { _safetyModule = value; OnPropertyChanged(() => SafetyModule); }
        }

        public new Models.InitialOperationNew.FinalizeWizard Model => (Models.InitialOperationNew.FinalizeWizard)base.Model;
        private IServiceInterface _service;

        public FinalizeWizard(IServiceInterface service, MotorSettings motorSettings)
            : base(service.GetFinalizeNew())
        {
            _service = service;
            MotorSettings = motorSettings;
            // The page is kept out of the tab list.
            IsVisibleTabItem = false;
            Title = new TranslatedString("Title_InitializationWizardFinalized");
            HelpResource = "InitialOperationFinalizeWizardHelp";
            InitializeCommandBindings();
            ReferenceTriggers = new Dictionary<int, TranslatedString>
            {
                {0, new TranslatedString("ComboBox_DigitalInputEmpty")},
                {2, new TranslatedString("ComboBox_DigitalInput_Din0")},
                {4, new TranslatedString("ComboBox_DigitalInput_Din1")},
                {8, new TranslatedString("ComboBox_DigitalInput_Din2")},
                {16, new TranslatedString("ComboBox_DigitalInput_Din3")},
                {512, new TranslatedString("ComboBox_DigitalInput_Din8")},
                {1024, new TranslatedString("ComboBox_DigitalInput_Din9")},
                {2048, new TranslatedString("ComboBox_DigitalInput_Din10")},
                {4096, new TranslatedString("ComboBox_DigitalInput_Din11")},
                {2097152, new TranslatedString("ComboBox_DigitalInput_Din_Ain1")},
                {4194304, new TranslatedString("ComboBox_DigitalInput_Din_Ain2")},

            };
            // Each display property stays at its default until the first matching change event
            // arrives; only the limit switch text and NullPosition are computed at construction.
            Model.ReferenceMethod.PropertyChanged += ReferenceMethodChanged;
            Model.OffsetPosition.PropertyChanged += NullPositionChanged;
            Model.TechModule.PropertyChanged += ModelPropertyChanged;
            Model.FsmType.PropertyChanged += ModelPropertyChanged;
            Model.ReferenceTrigger.PropertyChanged += ModelPropertyChanged;
            Model.ActualPosition.PropertyChanged += ActualPositionChanged;
            Model.CurrentLimitSwitch.PropertyChanged += CurrentLimitSwitchChanged;
            Model.SecurityDistance.PropertyChanged += SecurityDistance_PropertyChanged;
            Model.UsableDistance.PropertyChanged += UsableDistance_PropertyChanged;

            // The culture event is static, so the engine keeps a reference to this page while the
            // handler is attached.
            TranslationEngine.Engine.CultureChanged += Engine_CultureChanged;

            SetCurrentLimitSwitch();
            // IsPositive is still false here, so the negative formula is used until a reference
            // method change arrives.
            CalculateNullPosition();
        }

        private void Engine_CultureChanged(object sender, EventArgs e)
        {
            SetCurrentLimitSwitch();
        }

        private void InitializeCommandBindings()
        {
            CommandHandler.Register(TestReferencingCommand, TestReferencing);
            // CanExecute reads the connection status each time WPF queries it, so jog and stop are
            // disabled unless the status equals Connected.
            CommandHandler.Register(TestDriveJogForwardCommand,
                () => Model.ConnectionStatus.Value == (int)ConnectionStatus.Connected, TestDriveJogForward);
            CommandHandler.Register(TestDriveJogBackwardCommand,
                () => Model.ConnectionStatus.Value == (int)ConnectionStatus.Connected, TestDriveJogBackward);
            CommandHandler.Register(TestDriveStopCommand,
                () => Model.ConnectionStatus.Value == (int)ConnectionStatus.Connected, TestDriveStop);
        }

        /// <summary>
        /// An offset change moves both positions, because both formulas add the offset.
        /// </summary>
        private void NullPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.OffsetPosition.Value))
            {
                CalculateNullPosition();
                CalculateActualPosition();
            }
        }

        private void ActualPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ActualPosition.Value))
            {
                CalculateActualPosition();
            }
        }



        /// <summary>
        /// This and the safety distance handler do not filter by property name, so any change on
        /// those objects recomputes both positions.
        /// </summary>
        private void UsableDistance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateActualPosition();
            CalculateNullPosition();
        }

        private void SecurityDistance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateActualPosition();
            CalculateNullPosition();
        }

        /// <summary>
        /// Example: offset 5, usable 100, safety 2. The positive direction gives 5 + 100 + 2 = 107,
        /// and the negative direction gives 5 - 2 = 3.
        /// </summary>
        private void CalculateNullPosition()
        {
            if (IsPositive)
            {
                NullPosition = Model.OffsetPosition.Value + Model.UsableDistance.Value + Model.SecurityDistance.Value;
            }
            else
            {
                NullPosition = Model.OffsetPosition.Value - Model.SecurityDistance.Value;
            }
        }

        /// <summary>
        /// Recomputes the direction from the current method instead of reading IsPositive. With
        /// offset 5, usable 100, safety 2 and a raw actual position of 20, the positive direction
        /// gives 127 and the negative direction gives 23.
        /// </summary>
        private void CalculateActualPosition()
        {
            var method = (ReferenceMethodType)Model.ReferenceMethod.Value;

            if (CalculateIsPositive(method))
            {
                ActualPosition = Model.ActualPosition.Value + Model.OffsetPosition.Value + Model.UsableDistance.Value + Model.SecurityDistance.Value;
            }
            else
            {
                ActualPosition = Model.ActualPosition.Value + Model.OffsetPosition.Value - Model.SecurityDistance.Value;
            }
        }

        public override void ValidateData()
        {
            // Only clears validation; this class sets IsValidated nowhere else.
            IsValidated = false;
        }

        public override void OnActive()
        {
        }

        private void CurrentLimitSwitchChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.CurrentLimitSwitch.Value))
            {
                SetCurrentLimitSwitch();
            }
        }

        /// <summary>
        /// A value of zero means no switch and hides the end switch view; any other value shows it.
        /// </summary>
        private void SetCurrentLimitSwitch()
        {
            if (Model.CurrentLimitSwitch.Value != 0)
            {
                UsableText = TranslationEngine.Engine.TranslateString("Label_UsableSwitch");
                ShowEndswitchView = true;
            }
            else
            {
                UsableText = TranslationEngine.Engine.TranslateString("Label_UsableNoSwitch");
                ShowEndswitchView = false;
            }
        }

        public async void TestReferencing()
        {
            // Awaits the service call that starts referencing with the currently selected method.
            await _service.StartReferencingCurrentlySelected();
        }

        /// <summary>
        /// The order matters: IsPositive must be updated before CalculateNullPosition reads it.
        /// ActualPosition derives the direction itself.
        /// </summary>
        private void ReferenceMethodChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ReferenceMethod.Value))
            {
                var method = (ReferenceMethodType)Model.ReferenceMethod.Value;
                RefreshReferenceMethod();
                IsPositive = CalculateIsPositive(method);

                CalculateNullPosition();
                CalculateActualPosition();
            }
        }

        /// <summary>
        /// Only these six variants count as positive; every other value, including unlisted ones,
        /// is treated as negative.
        /// </summary>
        private bool CalculateIsPositive(ReferenceMethodType method)
        {
            return (method == ReferenceMethodType.LimitStopPos) || (method == ReferenceMethodType.EndSwitchPos)
                   || (method == ReferenceMethodType.LimitStopZeroPulsePos) || (method == ReferenceMethodType.EndSwitchZeroPulsePos)
                   || (method == ReferenceMethodType.RefSwitchPos) || (method == ReferenceMethodType.RefSwitchZeroPulsePos);
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events for any property other than Value are dropped before the sender is examined.
            if (e.PropertyName != "Value")
            {
                return;
            }

            // One handler serves three sources, so it dispatches by sender identity.
            if (sender == Model.TechModule)
            {
                // 0x240 selects EtherCAT, 0x200 Profibus and 0x260 Profinet. Any other code falls
                // back to CANopen, and only Profibus and Profinet set IsProfibusOrProfinet.
                switch (Model.TechModule.Value)
                {
                    case 0x240:
                        SetupTechModuleText = new TranslatedString("Button_SetupEthercat");
                        IsProfibusOrProfinet = false;
                        break;
                    case 0x200:
                        SetupTechModuleText = new TranslatedString("Button_SetupProfibus");
                        IsProfibusOrProfinet = true;
                        break;
                    case 0x260:
                        SetupTechModuleText = new TranslatedString("Button_SetupProfinet");
                        IsProfibusOrProfinet = true;
                        break;
                    default:
                        SetupTechModuleText = new TranslatedString("Button_SetupCanopen");
                        IsProfibusOrProfinet = false;
                        break;
                }
            }
            else if (sender == Model.FsmType)
            {
                // Enum ToString yields the member name, or the number as digits when the value
                // matches no member.
                var safetyModule = ((FsmType)Model.FsmType.Value).ToString();
                SafetyModule = safetyModule;
            }
            else if (sender == Model.ReferenceTrigger)
            {
                var number = Model.ReferenceTrigger.Value;
                TranslatedString nextValue;
                if (ReferenceTriggers.TryGetValue(number, out nextValue))
                {
                    ReferenceTrigger = nextValue;
                }
            }
        }

        /// <summary>
        /// The method is grouped into limit stop, end switch or reference switch by its four
        /// variants each, and any other value shows Text_NoDrive. The Direction test uses the same
        /// six values as CalculateIsPositive.
        /// </summary>
        private void RefreshReferenceMethod()
        {
            var method = Model.ReferenceMethod.Value;

            if (method == (int)ReferenceMethodType.LimitStopNeg ||
                method == (int)ReferenceMethodType.LimitStopPos ||
                method == (int)ReferenceMethodType.LimitStopZeroPulseNeg ||
                method == (int)ReferenceMethodType.LimitStopZeroPulsePos)
            {
                ReferenceMethod = new TranslatedString("Text_LimitStop");
            }
            else if (method == (int)ReferenceMethodType.EndSwitchNeg
                     || method == (int)ReferenceMethodType.EndSwitchPos
                     || method == (int)ReferenceMethodType.EndSwitchZeroPulseNeg
                     || method == (int)ReferenceMethodType.EndSwitchZeroPulsePos)
            {
                ReferenceMethod = new TranslatedString("Text_EndSwitch");
            }
            else if (method == (int)ReferenceMethodType.RefSwitchPos
                     || method == (int)ReferenceMethodType.RefSwitchNeg
                     || method == (int)ReferenceMethodType.RefSwitchZeroPulsePos
                     || method == (int)ReferenceMethodType.RefSwitchZeroPulseNeg)
            {
                ReferenceMethod = new TranslatedString("Text_ReferenceSwitch");
            }
            else
            {
                ReferenceMethod = new TranslatedString("Text_NoDrive");
            }

            IsZeroPulse = method == (int)ReferenceMethodType.LimitStopZeroPulseNeg ||
                          method == (int)ReferenceMethodType.LimitStopZeroPulsePos ||
                          method == (int)ReferenceMethodType.EndSwitchZeroPulsePos ||
                          method == (int)ReferenceMethodType.EndSwitchZeroPulseNeg ||
                          method == (int)ReferenceMethodType.RefSwitchZeroPulseNeg ||
                          method == (int)ReferenceMethodType.RefSwitchZeroPulsePos;

            if (method == (int)ReferenceMethodType.LimitStopPos
                || method == (int)ReferenceMethodType.LimitStopZeroPulsePos
                || method == (int)ReferenceMethodType.EndSwitchPos
                || method == (int)ReferenceMethodType.EndSwitchZeroPulsePos
                || method == (int)ReferenceMethodType.RefSwitchPos
                || method == (int)ReferenceMethodType.RefSwitchZeroPulsePos)
            {
                Direction = new TranslatedString("Text_Positive");
            }
            else
            {
                Direction = new TranslatedString("Text_Negative");
            }
        }

        /// <summary>
        /// Sends a jog command in one direction, and the stop handler below sends NormalStop. Each
        /// call returns without awaiting anything.
        /// </summary>
        private void TestDriveJogForward()
        {
            _service.SendMovementCommand(MovementMode.JogForward);
        }

        private void TestDriveJogBackward()
        {
            _service.SendMovementCommand(MovementMode.JogBackwards);
        }

        private void TestDriveStop()
        {
            _service.SendMovementCommand(MovementMode.NormalStop);
        }
    }
}
