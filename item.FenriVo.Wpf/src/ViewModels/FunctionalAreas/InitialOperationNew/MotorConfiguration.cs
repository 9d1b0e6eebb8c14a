/*
 * View model of a wizard page that keeps the model's transmission position and the shared
 * MotorSettings motor spot in sync in both directions. The page validates only after an explicit
 * permanent save, unless god mode is active. A spot or direction change in MotorSettings clears
 * the saved state again. OnActive moves a stored position that is not allowed to the lowest
 * allowed one.
 */
using item.FenriVo.Services;
using item.FenriVo.Translation;
using item.FenriVo.Wpf.Controls;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class MotorConfiguration : WizardPage
    {
        #region DataPropertys

        /// <summary>
        /// Set only after ApplyPermanently completes. Cleared by Reset and by a spot or direction
        /// change, and read by ValidateData.
        /// </summary>
        private bool _isConfigurationSaved;
        public bool IsConfigurationSaved
        {
            get { return _isConfigurationSaved; }
            set
            {
                _isConfigurationSaved = value;
                OnPropertyChanged(() => IsConfigurationSaved);
            }
        }

        /// <summary>
        /// Shared with the caller. This page writes its SelectedMotorSpot and listens to all its
        /// property changes.
        /// </summary>
        public MotorSettings MotorSettings { get; private set; }
        #endregion

        #region NonDataPropertys
        private readonly IServiceInterface _service;

        public Models.InitialOperationNew.MotorConfiguration Model
        {
            get { return (Models.InitialOperationNew.MotorConfiguration)base.Model; }
        }
        #endregion

        #region Commands
        public ICommand SaveCommand { get; } = new RoutedCommand();
        #endregion

        #region Constructors
        public MotorConfiguration(IServiceInterface service, MotorSettings settings) : base(service.GetMotorConfiguration())
        {
            _service = service;
            MotorSettings = settings;

            // The motor spots are numbered as the transmission positions.
            MotorSettings.SelectedMotorSpot = (RALVITIAControl.MotorSpot)Model.TransmissionPosition.Value;
            // Reverse direction of the sync in MotorSettingsChanged. The lambda ignores the
            // event's property name, so every notification from TransmissionPosition reassigns the
            // spot.
            Model.TransmissionPosition.PropertyChanged += (s, e) => MotorSettings.SelectedMotorSpot = (RALVITIAControl.MotorSpot)Model.TransmissionPosition.Value;
            // Subscribing after the initial copy above keeps that copy from clearing the saved
            // state.
            MotorSettings.PropertyChanged += MotorSettingsChanged;

            Title = new TranslatedString("Title_BasicConfiguration");
            InitializeCommandBindings();
        }
        #endregion

        private void InitializeCommandBindings()
        {
            CommandHandler.Register(SaveCommand, SaveConfiguration);
        }

        /// <summary>
        /// The steps after the await run only if ApplyPermanently completes without an exception,
        /// so a failed save leaves the page unsaved and unfinished.
        /// </summary>
        public async void SaveConfiguration()
        {
            await _service.ApplyPermanently();
            IsConfigurationSaved = true;
            ValidateData();
            OnFinished();
        }

        public override void ValidateData()
        {
            IsValidated = IsConfigurationSaved || Options.IsGodModeActive;
        }

        public override void Reset()
        {
            IsConfigurationSaved = false;
            ValidateData();
        }

        #region Handle PropertyChanged
        private void MotorSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // The names must match the MotorSettings property names exactly. Only these two
            // changes drop the saved state, and with it the page's validation.
            if(e.PropertyName == "SelectedMotorSpot" || e.PropertyName == "IsDirectionInverted")
            {
                IsConfigurationSaved = false;
                ValidateData();
            }
            if (e.PropertyName == "SelectedMotorSpot")
            {
                Model.TransmissionPosition.Value = (int)MotorSettings.SelectedMotorSpot;
            }
        }
        #endregion

        public override void OnActive()
        {
            _service.DeactivateAllBusSystems();

            // Bit n of positionsMask marks position n as allowed, the same layout that
            // currentPositionMask uses.
            var positionsMask = Model.PossibleTransmissionPositions.Values.GetBitmask();
            var currentPositionMask = 1 << Model.TransmissionPosition.Value;
            if ((positionsMask & currentPositionMask) == 0)
            {
                // x & -x keeps only the lowest set bit. For positionsMask 12 and stored position
                // 0, 12 & 1 is 0, 12 & -12 is 4, and Log2(4) gives position 2. An empty mask gives
                // 0 and position 0.
                var defPosMask = positionsMask & (-positionsMask);
                Model.TransmissionPosition.Value = defPosMask > 0 ? (int)Math.Log(defPosMask, 2) : 0;
            }
        }
    }
}
