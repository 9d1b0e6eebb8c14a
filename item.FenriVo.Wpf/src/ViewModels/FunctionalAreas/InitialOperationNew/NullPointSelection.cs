/*
 * View model of the wizard page that sets the zero point. It shows the computed zero position and
 * the current position, lets the user choose the reference direction and starts the referencing
 * drive. NullPosition and ActualPosition are recomputed from the model's offset, usable distance
 * and security distance whenever these or the reference method change. SaveZeroPointCommand picks
 * a reference method, writes it to the model and awaits SetZeroPoint; only after that is
 * NextPageCommand enabled. While the page is active, a change of NullPosition or IsPositive resets
 * the referenced and saved state.
 */
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class NullPointSelection : WizardPage
    {
        #region DataPropertys

        private double _NullPosition;
        public double NullPosition {
            get {
                return this._NullPosition;
            }

            set {
                // Changes of 0.1 or less are dropped without notification: from 10.0, setting
                // 10.05 keeps 10.0, while setting 10.2 stores it. Small steps do not add up,
                // because each one is compared with the last stored value.
                if (Math.Abs(this._NullPosition - value) > 0.1) {
                    this._NullPosition = value;
                    this.OnPropertyChanged(() => this.NullPosition);
                }
            }
        }

        private double _ActualPosition;
        public double ActualPosition {
            get {
                return this._ActualPosition;
            }

            set {
                // Same 0.1 threshold as NullPosition, so smaller position updates do not reach the
                // view.
                if (Math.Abs(this._ActualPosition - value) > 0.1) {
                    this._ActualPosition = value;
                    this.OnPropertyChanged(() => this.ActualPosition);
                }
            }
        }

        private bool _isPositive;
        public bool IsPositive {
            get {
                return this._isPositive;
            }
            set {
                // Always notifies, even when the value is unchanged. While the page is active,
                // every ReferenceMethod change therefore resets the page through
                // OnPropertyChanged. Only a new direction recalculates the zero point.
                bool directionChanged = this._isPositive != value;
                this._isPositive = value;
                if (directionChanged)
                    CalculateNullPosition();
                this.OnPropertyChanged(() => this.IsPositive);
            }
        }

        private string _UsableText;
        /// <summary>
        /// Set only by SetCurrentLimitSwitch, together with ShowEndswitchView.
        /// </summary>
        public string UsableText {
            get {
                return this._UsableText;
            }
            private set {
                this._UsableText = value;
                this.OnPropertyChanged(() => this.UsableText);
            }
        }

        private bool _ShowEndswitchView;
        public bool ShowEndswitchView {
            get {
                return this._ShowEndswitchView;
            }
            private set {
                this._ShowEndswitchView = value;
                this.OnPropertyChanged(() => this.ShowEndswitchView);
            }
        }

        /// <summary>
        /// Turned on when referencing starts; nothing on this page turns it off again.
        /// </summary>
        private bool _ShowActualPosition;
        public bool ShowActualPosition {
            get {
                return this._ShowActualPosition;
            }
            private set {
                this._ShowActualPosition = value;
                this.OnPropertyChanged(() => this.ShowActualPosition);
            }
        }

        /// <summary>
        /// Set only by GoNextPage, which needs IsReferenced. ValidateData's IsReferenced &amp;&amp;
        /// IsConfigurationSaved therefore holds only after a finished referencing and a press of
        /// next.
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

        public MotorSettings MotorSettings { get; private set; }
        #endregion

        #region NonDataPropertys

        private bool _IsReferencing;
        public bool IsReferencing {
            get {
                return this._IsReferencing;
            }
            private set {
                this._IsReferencing = value;
                this.OnPropertyChanged(() => this.IsReferencing);
            }
        }

        private bool _IsReferenced;
        /// <summary>
        /// Gates NextPageCommand through its can-execute delegate. Set to true only after
        /// SetZeroPoint completes.
        /// </summary>
        public bool IsReferenced {
            get {
                return _IsReferenced;
            }
            private set {
                _IsReferenced = value;
                OnPropertyChanged(() => IsReferenced);
            }
        }

        private bool _IsExpert;
        /// <summary>
        /// Mirrors Options.IsExpertModeActive and is refreshed on each ValidateData.
        /// </summary>
        public bool IsExpert {
            get {
                return _IsExpert;
            }
            private set {
                _IsExpert = value;
                OnPropertyChanged(() => IsExpert);
            }
        }

        /// <summary>
        /// Positive maps to true and negative to false, the same meaning as IsPositive.
        /// </summary>
        public IEnumerable<ComboBoxEntry<bool>> Directions { get; private set; }

        private readonly IServiceInterface _service;

        public Models.InitialOperationNew.NullPointSelection Model {
            get {
                return (Models.InitialOperationNew.NullPointSelection)base.Model;
            }
        }

        #endregion

        #region Commands
        public ICommand NextPageCommand { get; } = new RoutedCommand();
        public ICommand SaveZeroPointCommand { get; } = new RoutedCommand();
        #endregion

        #region Constructors
        public NullPointSelection(IServiceInterface service, MotorSettings motorSettings) : base(service.GetNullPointSelection())
        {
            _service = service;
            MotorSettings = motorSettings;

            Title = new TranslatedString("Title_Settings");
            InitializeCommandBindings();

            Directions = new List<ComboBoxEntry<bool>>()
            {
                new ComboBoxEntry<bool>(new TranslatedString("ComboBox_ReferenceDirection_Positive"), true),
                new ComboBoxEntry<bool>(new TranslatedString("ComboBox_ReferenceDirection_Negative"), false)
            };

            // ReferenceMethod feeds IsPositive. The offset, the actual position and the two
            // distances feed the two computed positions.
            Model.ReferenceMethod.PropertyChanged += ReferenceMethodChanged;
            Model.OffsetPosition.PropertyChanged += NullPositionChanged;
            Model.ActualPosition.PropertyChanged += ActualPositionChanged;
            Model.CurrentLimitSwitch.PropertyChanged += CurrentLimitSwitchChanged;
            Model.SecurityDistance.PropertyChanged += SecurityDistance_PropertyChanged;
            Model.UsableDistance.PropertyChanged += UsableDistance_PropertyChanged;

            // IsPositive is taken from the loaded ReferenceMethod, so the first NullPosition uses
            // the matching formula.
            IsPositive = CalculateIsPositive((ReferenceMethod)Model.ReferenceMethod.Value);
            SetCurrentLimitSwitch();
            // Needed when IsPositive stays false: the field starts as false, and the setter
            // recalculates only when the direction changes.
            CalculateNullPosition();
        }

        private void CurrentLimitSwitchChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.CurrentLimitSwitch.Value))
            {
                SetCurrentLimitSwitch();
            }
        }

        private void SetCurrentLimitSwitch()
        {
            // Any non-zero CurrentLimitSwitch counts as a present switch. A value of 0 shows the
            // no-switch label and hides the end-switch view.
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
        #endregion

        private void InitializeCommandBindings()
        {
            // NextPageCommand can run only while IsReferenced is true.
            CommandHandler.Register(NextPageCommand, () => this.IsReferenced, GoNextPage);
            CommandHandler.Register(SaveZeroPointCommand, SetZeroPointAndReference);
        }

        public void GoNextPage()
        {
            _service.DisableController();
            IsConfigurationSaved = true;
            ValidateData();
            OnFinished();
        }

        #region SetZeroPoint
        public async void SetZeroPointAndReference()
        {
            // Nothing changes unless the movement warning is accepted.
            if (Application.ShowMovementWarning() == MessageResult.Accept)
            {
                ShowActualPosition = true;
                IsReferencing = true;
                IsReferenced = false;

                // Runs before the await and before IsReferenced becomes true. Writing the method
                // back can notify ReferenceMethodChanged and set IsPositive, which resets the
                // active page. Setting IsReferenced only afterwards keeps the finished state.
                ReferenceMethod method = ApplyReferenceMethod();

                // NullPosition is the value already shown, computed for the current direction.
                await _service.SetZeroPoint(NullPosition, method);

                IsReferenced = true;
                IsReferencing = false;
                // Makes WPF re-evaluate NextPageCommand's can-execute now that IsReferenced is
                // true.
                CommandManager.InvalidateRequerySuggested();
                ValidateData();
            }
        }
        #endregion

        public override void ValidateData()
        {
            IsValidated = (IsReferenced && IsConfigurationSaved) || Options.IsGodModeActive;
            IsExpert = Options.IsExpertModeActive;
        }

        public override void Reset()
        {
            IsReferenced = false;
            IsConfigurationSaved = false;
            ValidateData();
        }

        #region Handle PropertyChanged
        private void NullPositionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both formulas use the offset, so both positions are recomputed.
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

        private void UsableDistance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // No property filter here: any notification from UsableDistance recalculates both
            // positions, and the security-distance handler below does the same.
            CalculateActualPosition();
            CalculateNullPosition();
        }

        private void SecurityDistance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateActualPosition();
            CalculateNullPosition();
        }
        #endregion

        #region CalculateAndApply
        private void CalculateNullPosition()
        {
            // Positive: offset 5, usable 100 and security 2 give 107. Negative: 5 − 2 gives 3. The
            // result still passes the setter's 0.1 threshold.
            if (IsPositive)
            {
                NullPosition = Model.OffsetPosition.Value + Model.UsableDistance.Value + Model.SecurityDistance.Value;
            }
            else
            {
                NullPosition = Model.OffsetPosition.Value - Model.SecurityDistance.Value;
            }
        }

        private void CalculateActualPosition()
        {
            // The direction comes from the model's ReferenceMethod, not from IsPositive. The
            // result is Model.ActualPosition plus the zero-point formula for that direction:
            // actual 10 with the numbers above gives 117 positive or 13 negative.
            if (CalculateIsPositive(((ReferenceMethod)Model.ReferenceMethod.Value)))
            {
                ActualPosition = Model.ActualPosition.Value + Model.OffsetPosition.Value + Model.UsableDistance.Value + Model.SecurityDistance.Value;
            }
            else
            {
                ActualPosition = Model.ActualPosition.Value + Model.OffsetPosition.Value - Model.SecurityDistance.Value;
            }
        }
        #endregion


        /// <summary>
        /// Returns the method passed to SetZeroPoint. A non-zero CurrentLimitSwitch picks the
        /// EndSwitch family and 0 picks LimitStop. The old method picks the plain or zero-pulse
        /// variant, and IsPositive picks the direction.
        /// </summary>
        private ReferenceMethod ApplyReferenceMethod()
        {
            ReferenceMethod method = (ReferenceMethod)Model.ReferenceMethod.Value;

            // These six methods, NoDrive and RefSwitchPos included, lead to the plain variant;
            // every other stored method leads to zero-pulse. Example: RefSwitchZeroPulsePos with
            // no limit switch and IsPositive false becomes LimitStopZeroPulseNeg.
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


            // Writing back notifies ReferenceMethodChanged, which derives IsPositive again from
            // the new method.
            Model.ReferenceMethod.Value = (int)method;

            return method;
        }

        private void ReferenceMethodChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ReferenceMethod.Value))
            {
                ReferenceMethod method = (ReferenceMethod)Model.ReferenceMethod.Value;
                // The IsPositive setter notifies every time, so on the active page this resets the
                // referenced and saved state.
                IsPositive = CalculateIsPositive(method);
                CalculateActualPosition();
            }
        }

        private bool CalculateIsPositive(ReferenceMethod method)
        {
            // Only these six methods count as positive. All Neg variants and NoDrive give false.
            return (method == ReferenceMethod.EndSwitchZeroPulsePos) ||
                            (method == ReferenceMethod.EndSwitchPos) ||
                            (method == ReferenceMethod.LimitStopPos) ||
                            (method == ReferenceMethod.LimitStopZeroPulsePos) ||
                            (method == ReferenceMethod.RefSwitchZeroPulsePos) ||
                            (method == ReferenceMethod.RefSwitchPos);
        }

        #region when Changes
        protected override void OnPropertyChanged(PropertyName property)
        {
            // The base runs first, so bindings receive the new value before Reset. While the page
            // is inactive, the calculations in the constructor and handlers reset nothing.
            base.OnPropertyChanged(property);
            if (IsActive)
            {
                if (property.Equals(() => NullPosition) || property.Equals(() => IsPositive))
                {
                    Reset();
                }
            }           
        }
        #endregion

        public override void OnActive()
        {
            _service.DeactivateAllBusSystems();
        }
    }
}
