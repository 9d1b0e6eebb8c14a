namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A page shown in a group; IsActive is true while the page is the one on screen.
    /// </summary>
    public abstract class FunctionalPage : FunctionalArea
    {
        private bool _isActive;
        private bool _isEnabled = true;

        public string HelpResource { get; set; }

        public VisibilityMode VisibilityMode { get; set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    OnPropertyChanged(() => IsActive);
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }

        public bool HasHorizontalScrollBar { get; set; } = true;

        public bool HasVerticalScrollBar { get; set; } = true;

        public bool HasInternalMargin { get; set; } = true;

        /// <summary>
        /// Set when the page is shown inside a wizard instead of a parameter group.
        /// </summary>
        public bool IsWizardPage { get; set; }

        protected FunctionalPage(object model)
            : base(model)
        {
        }
    }
}
