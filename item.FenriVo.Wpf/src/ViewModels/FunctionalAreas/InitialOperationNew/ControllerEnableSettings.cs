/*
 * Lets the user choose an unlock mode from a drop-down list whose entries depend on the controller
 * series, and commits that choice to the model. The constructor builds both candidate lists, hooks
 * model change events, then picks the list and a default selection. The selection stays local
 * until SaveCommand writes it to the model and marks the page validated. Any later model value
 * that differs from the pending selection clears validation again. A change in product data swaps
 * the list and resets the selection to the default.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using LanriRen.AFW.Wpf;
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System.ComponentModel;
using System.Windows.Input;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class ControllerEnableSettings : WizardPage
    {
        /// <summary>
        /// Backing field for UnlockSelection; SetDefaultValue writes it directly, so no change
        /// notification is raised from there.
        /// </summary>
        private uint _UnlockSelection;
        private readonly IServiceInterface _service;

        /// <summary>
        /// Both lists are built once and then handed out by reference through UnlockSelector.
        /// </summary>
        private List<ComboBoxEntryUint> ListCSeries;
        private List<ComboBoxEntryUint> ListBLSeries;


        /// <summary>
        /// Hides the base Model with a typed view; if the base model is of another type, the cast
        /// throws InvalidCastException.
        /// </summary>
        public new Models.InitialOperationNew.ControllerEnableSettings Model => (Models.InitialOperationNew.ControllerEnableSettings)base.Model;

        public IEnumerable<ComboBoxEntry<uint>> UnlockSelector
        {
            get; private set;
        }

        /// <summary>
        /// The setter notifies on every assignment, even an equal value; the model is not touched
        /// until SaveSettings runs.
        /// </summary>
        public uint UnlockSelection
        {
            get { return _UnlockSelection; }
            set
            {
                _UnlockSelection = value;
                OnPropertyChanged(() => UnlockSelection);
            }
        }

        public ControllerEnableSettings(IServiceInterface service)
            : base(service.GetControllerEnableSettings())
        {
            _service = service;

            Title = new TranslatedString("Title_Settings");



            // Must run before SwitchDropdownList, which assigns one of these lists to
            // UnlockSelector.
            CreateDropdownLists();

            CommandHandler.Register(SaveCommand, SaveSettings);

            Model.UnlockSelector.PropertyChanged += UnlockSelector_PropertyChanged;
            Model.ProductData.PropertyChanged += ProductData_PropertyChanged;

            // The list is chosen before the default so the default matches the active list.
            SwitchDropdownList();
            SetDefaultValue();
        }

        /// <summary>
        /// The BL default of 17 is the "Text_OnlyPC" entry of ListBLSeries, and 1 is
        /// "Text_Din5AndPC", which exists in both lists; a null controller falls back to 1.
        /// </summary>
        private void SetDefaultValue()
        {
            if (Model.ProductData.Controller != null && Model.ProductData.Controller.Series == "BL")
            {
                _UnlockSelection = 17;
            }
            else
            {
                _UnlockSelection = 1;
            }
        }

        private void CreateDropdownLists()
        {
            //list is sorted in numerclial ascendent
            ListBLSeries = new List<ComboBoxEntryUint>
            {
                new ComboBoxEntryUint(new TranslatedString("Text_OnlyDin5"), 0),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndPC"), 1),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndCANBUS"), 2),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndProfibus"), 3),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndEtherCAT"), 8),
                new ComboBoxEntryUint(new TranslatedString("Text_OnlyPC"), 17),
                new ComboBoxEntryUint(new TranslatedString("Text_OnlyCANBUS"), 18),
                new ComboBoxEntryUint(new TranslatedString("Text_OnlyProfibus"), 19),
                new ComboBoxEntryUint(new TranslatedString("Text_OnlyEtherCAT"), 24)
            };

            // Holds the same first four entries (values 0 to 3) as the BL list.
            ListCSeries = new List<ComboBoxEntryUint>
            {
                new ComboBoxEntryUint(new TranslatedString("Text_OnlyDin5"), 0),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndPC"), 1),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndCANBUS"), 2),
                new ComboBoxEntryUint(new TranslatedString("Text_Din5AndProfibus"), 3),
            };
        }

        public ICommand SaveCommand { get; } = new RoutedCommand();

        /// <summary>
        /// The model is written before IsValidated is set, so if that write raises
        /// UnlockSelector_PropertyChanged, the handler sees equal values and leaves validation
        /// alone.
        /// </summary>
        private void SaveSettings()
        {
            Model.UnlockSelector.Value = UnlockSelection;
            IsValidated = true;
            OnFinished();
        }

        /// <summary>
        /// Reacts to any property change on the model value; it only clears validation, never sets
        /// it.
        /// </summary>
        private void UnlockSelector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Model.UnlockSelector.Value != UnlockSelection)
            {
                IsValidated = false;
            }
        }

        /// <summary>
        /// Only clears validation; the current list and selection are kept.
        /// </summary>
        public override void Reset()
        {
            IsValidated = false;
        }

        /// <summary>
        /// Each activation of the page asks the service to deactivate all bus systems.
        /// </summary>
        public override void OnActive()
        {
            _service.DeactivateAllBusSystems();
        }

        /// <summary>
        /// Not filtered by property name, so any product data change discards an unsaved selection
        /// and restores the series default.
        /// </summary>
        private void ProductData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SwitchDropdownList();
            SetDefaultValue();
            // Needed because SetDefaultValue bypasses the property setter.
            OnPropertyChanged(() => UnlockSelection);
        }

        /// <summary>
        /// The comparison with "BL" is exact and case-sensitive; any other series, or no
        /// controller, gets the C-series list.
        /// </summary>
        private void SwitchDropdownList()
        {
            if (Model.ProductData.Controller != null && Model.ProductData.Controller.Series == "BL")
            {
                UnlockSelector = ListBLSeries;
            }
            else
            {
                UnlockSelector = ListCSeries;
            }
            OnPropertyChanged(() => UnlockSelector);
            OnPropertyChanged(() => UnlockSelection);
        }
    }
}
