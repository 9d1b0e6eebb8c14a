using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// The user's access level, shared by every page: expert mode shows more, full-access (god)
    /// mode shows and unlocks everything.
    /// </summary>
    public class ApplicationOptions : WpfModel
    {
        private bool _isExpertModeActive;
        private bool _isGodModeActive;

        public bool IsExpertModeActive
        {
            get { return _isExpertModeActive; }
            set
            {
                if (_isExpertModeActive != value)
                {
                    _isExpertModeActive = value;
                    OnPropertyChanged(() => IsExpertModeActive);
                }
            }
        }

        public bool IsGodModeActive
        {
            get { return _isGodModeActive; }
            set
            {
                if (_isGodModeActive != value)
                {
                    _isGodModeActive = value;
                    OnPropertyChanged(() => IsGodModeActive);
                }
            }
        }
    }
}
