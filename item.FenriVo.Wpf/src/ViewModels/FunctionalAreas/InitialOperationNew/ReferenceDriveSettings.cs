/*
 * View model of the wizard page for the reference drive: the user chooses a trigger input and a
 * direction. Saving writes them to the model's ReferenceTrigger, ConfigWord224, IOPinUsed and
 * ReferenceMethod. The trigger list depends on the controller series in ProductData and is swapped
 * on every ProductData change, which also updates IsAvailable from the motor's encoder. Model
 * notifications for ReferenceTrigger and ReferenceMethod flow back into Trigger and IsPositive.
 * SaveCommand applies both settings, marks the page validated and finishes it.
 */
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class ReferenceDriveSettings : WizardPage
    {
        public ICommand SaveCommand { get; } = new RoutedCommand();

        #region Private Fields

        /// <summary>
        /// The value -1 is the auto-start entry and is never a model value; ApplyReferenceTrigger
        /// and ReferenceTriggerChanged translate it.
        /// </summary>
        private int _trigger;

        private bool _isPositive;

        private readonly IServiceInterface _service;

        #endregion

        #region Public Properties

        public Models.InitialOperationNew.ReferenceDriveSettings Model
        {
            get { return (Models.InitialOperationNew.ReferenceDriveSettings)base.Model; }
        }

        /// <summary>
        /// Set by SwitchDropdownList in the constructor and on every ProductData change.
        /// ReferenceTriggerChanged relies on it being set.
        /// </summary>
        public IEnumerable<ComboBoxEntry> Triggers { get; private set; }

        /// <summary>
        /// Built once in CreateDropdownLists; Triggers points at one of these two lists.
        /// </summary>
        private List<ComboBoxEntry> TriggersCSeries;
        private List<ComboBoxEntry> TriggersBLSeries;

        public int Trigger
        {
            get { return _trigger; }
            set
            {
                // The old value is read before the assignment, so old is compared with new and
                // only a real change notifies. IsPositive uses the same form.
                if (_trigger != (_trigger = value))
                {
                    OnPropertyChanged(() => Trigger);
                }
            }
        }

        public bool IsPositive
        {
            get { return _isPositive; }
            set
            {
                if (_isPositive != (_isPositive = value))
                {
                    OnPropertyChanged(() => IsPositive);
                }
            }
        }

        public IEnumerable<ComboBoxEntry<bool>> Directions { get; private set; }

        #endregion

        #region C'tor

        public ReferenceDriveSettings(IServiceInterface service) : base(service.GetReferenceDriveSettings())
        {
            _service = service;
            Title = new TranslatedString("Title_Settings");

            // The lists must exist before SwitchDropdownList picks one. Trigger and IsPositive are
            // not read from the model here, so they stay 0 and false until the model notifies.
            CreateDropdownLists();
            SwitchDropdownList();

            CommandHandler.Register(SaveCommand, SaveSettings);

            Model.ProductData.PropertyChanged += ProductDataChanged;

            Model.ReferenceTrigger.PropertyChanged += ReferenceTriggerChanged;
            // ConfigWord224 notifications reach the same handler, which acts only when
            // PropertyEquals matches ReferenceTrigger.Value.
            Model.ConfigWord224.PropertyChanged += ReferenceTriggerChanged;
            Model.ReferenceMethod.PropertyChanged += ReferenceMethodChanged;
        }

        private void CreateDropdownLists()
        {
            TriggersCSeries = new List<ComboBoxEntry>()
            {
                new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInputEmpty"), 0),
            new ComboBoxEntry(new TranslatedString("ComboBox_ReferenceStart_Auto"), -1),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din9"), 1024),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din_Ain2"), 4194304)
            };
            TriggersBLSeries = new List<ComboBoxEntry>()
            {
                new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInputEmpty"), 0),
            new ComboBoxEntry(new TranslatedString("ComboBox_ReferenceStart_Auto"), -1),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din0"), 2),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din1"), 4),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din2"), 8),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din3"), 16),
            new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din4"), 32)
            };
            Directions = new List<ComboBoxEntry<bool>>()
            {
                new ComboBoxEntry<bool>(new TranslatedString("ComboBox_ReferenceDirection_Positive"), true),
                new ComboBoxEntry<bool>(new TranslatedString("ComboBox_ReferenceDirection_Negative"), false)
            };
        }

        private void SwitchDropdownList()
        {
            // Only the exact series string "BL" selects the BL list. A null Controller or any
            // other series gets the C list.
            if (Model.ProductData.Controller != null && Model.ProductData.Controller.Series == "BL")
            {
                Triggers = TriggersBLSeries;
            }
            else
            {
                Triggers = TriggersCSeries;
            }
            OnPropertyChanged(() => Triggers);
            // Trigger keeps its value even if the new list lacks it. Only ReferenceTriggerChanged
            // maps unknown values to the first entry.
            OnPropertyChanged(() => Trigger); // Neuladen des selectedItem
        }
        #endregion

        #region Save Settings
        private void SaveSettings()
        {
            // The trigger is applied before the method. IsValidated then becomes true without any
            // check of the chosen entries.
            ApplyReferenceTrigger();
            ApplyReferenceMethod();

            IsValidated = true;
            OnFinished();
        }

        private void ApplyReferenceTrigger()
        {
            if (Trigger < 0) // Das dienst nun als Abfragecode für den Auto-Start
            {
                // Auto-start is stored as trigger 0 plus ConfigWord224 entry 8; reading both back
                // selects auto-start again.
                Model.ReferenceTrigger.Value = 0;
                Model.ConfigWord224.Values[8] = true;
            }
            else
            {
                Model.ReferenceTrigger.Value = Trigger;
                Model.ConfigWord224.Values[8] = false;
            }

            // This method only ever sets entry 22 and never clears it.
            if (Trigger == 4194304)
            {
                Model.IOPinUsed.Values[22] = true;
            }
        }

        private void ReferenceTriggerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ReferenceTrigger.Value))
            {
                // Trigger 0 with ConfigWord224 entry 8 is auto-start. A stored value missing from
                // the current list falls back to the first entry, 0.
                if (Model.ReferenceTrigger.Value == 0 && Model.ConfigWord224.Values[8])
                {
                    Trigger = -1;
                }
                else if (Triggers.Any(x => x.Value == Model.ReferenceTrigger.Value))
                {
                    Trigger = Model.ReferenceTrigger.Value;
                }
                else
                {
                    Trigger = Triggers.First().Value;
                }
            }
        }

        /// <summary>
        /// Same mapping as NullPointSelection.ApplyReferenceMethod. CurrentLimitSwitch picks the
        /// EndSwitch or LimitStop family, the old method picks plain or zero-pulse, and IsPositive
        /// picks the direction. Example: stored LimitStopNeg with a limit switch and IsPositive
        /// true gives EndSwitchPos.
        /// </summary>
        private void ApplyReferenceMethod()
        {
            var method = (ReferenceMethod)Model.ReferenceMethod.Value;

            bool wasHardwareReference =
                method == ReferenceMethod.EndSwitchNeg ||
                method == ReferenceMethod.EndSwitchPos ||
                method == ReferenceMethod.LimitStopNeg ||
                method == ReferenceMethod.LimitStopPos ||
                method == ReferenceMethod.RefSwitchPos ||
                method == ReferenceMethod.NoDrive;

            if (Model.CurrentLimitSwitch.Value != 0)
            {
                if (wasHardwareReference)
                {
                    method = IsPositive ? ReferenceMethod.EndSwitchPos : ReferenceMethod.EndSwitchNeg;
                }
                else
                {
                    method = IsPositive ? ReferenceMethod.EndSwitchZeroPulsePos : ReferenceMethod.EndSwitchZeroPulseNeg;
                }
            }
            else
            {
                if (wasHardwareReference)
                {
                    method = IsPositive ? ReferenceMethod.LimitStopPos : ReferenceMethod.LimitStopNeg;
                }
                else
                {
                    method = IsPositive ? ReferenceMethod.LimitStopZeroPulsePos : ReferenceMethod.LimitStopZeroPulseNeg;
                }
            }

            // This write notifies ReferenceMethodChanged, which derives IsPositive from the new
            // value; that matches the direction just used.
            Model.ReferenceMethod.Value = (int)method;
        }

        private void ReferenceMethodChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ReferenceMethod.Value))
            {
                var method = (ReferenceMethod)Model.ReferenceMethod.Value;
                // True only for these six positive methods. Neg variants, NoDrive and any other
                // value give false.
                IsPositive = (method == ReferenceMethod.EndSwitchZeroPulsePos) ||
                            (method == ReferenceMethod.EndSwitchPos) ||
                            (method == ReferenceMethod.LimitStopPos) ||
                            (method == ReferenceMethod.LimitStopZeroPulsePos) ||
                            (method == ReferenceMethod.RefSwitchZeroPulsePos) ||
                            (method == ReferenceMethod.RefSwitchPos);
            }
        }

        #endregion

        #region handle PropertyChanged

        private void ProductDataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ProductData.Motor))
            {
                // A motor with an absolute encoder makes the page unavailable; a missing motor
                // keeps it available.
                IsAvailable = !(Model.ProductData.Motor?.HasAbsoluteEncoder ?? false);
            }
            // Runs for every ProductData notification, not only for the motor.
            SwitchDropdownList();
        }

        #endregion

        public override void OnActive()
        {
            _service.DeactivateAllBusSystems();
            // God mode validates the page on activation, just as Reset does.
            if (Options.IsGodModeActive)
            {
                IsValidated = true;
            }
        }

        public override void Reset()
        {
            IsValidated = Options.IsGodModeActive;
        }
    }
}
