using System;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A step of a wizard. Activating the page runs OnActive; OnFinished tells the wizard that
    /// the step is done, and the wizard moves on.
    /// </summary>
    public abstract class WizardPage : FunctionalPage
    {
        private bool _isValidated;
        private bool _isAvailable = true;

        public event EventHandler Finished;

        public bool IsValidated
        {
            get { return _isValidated; }
            set
            {
                _isValidated = value;
                OnPropertyChanged(() => IsValidated);
            }
        }

        /// <summary>
        /// Whether the user may pick the page directly instead of reaching it step by step.
        /// </summary>
        public bool IsSelectable { get; set; }

        public bool IsAvailable
        {
            get { return _isAvailable; }
            set
            {
                _isAvailable = value;
                OnPropertyChanged(() => IsAvailable);
            }
        }

        public bool IsVisibleTabItem { get; set; } = true;

        protected WizardPage(object model)
            : base(model)
        {
            IsWizardPage = true;
        }

        public virtual void ValidateData()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void OnActive()
        {
        }

        public virtual void ApplyData()
        {
        }

        protected void OnFinished()
        {
            Finished?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPropertyChanged(PropertyName property)
        {
            if (property.Equals(() => IsActive) && IsActive)
                OnActive();

            base.OnPropertyChanged(property);
        }
    }
}
