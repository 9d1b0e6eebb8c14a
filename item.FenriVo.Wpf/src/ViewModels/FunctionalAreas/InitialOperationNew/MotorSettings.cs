using item.FenriVo.Wpf.Controls;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    /// <summary>
    /// Where the motor sits on the axis and whether its direction is inverted, as chosen in the
    /// wizard. One instance is shared by the wizard pages (the kernel binds it as a singleton).
    /// </summary>
    public class MotorSettings : WpfModel
    {
        private RALVITIAControl.MotorSpot _selectedMotorSpot;
        private bool _isDirectionInverted;

        public RALVITIAControl.MotorSpot SelectedMotorSpot
        {
            get { return _selectedMotorSpot; }
            set
            {
                if (_selectedMotorSpot != value)
                {
                    _selectedMotorSpot = value;
                    OnPropertyChanged(() => SelectedMotorSpot);
                }
            }
        }

        public bool IsDirectionInverted
        {
            get { return _isDirectionInverted; }
            set
            {
                if (_isDirectionInverted != value)
                {
                    _isDirectionInverted = value;
                    OnPropertyChanged(() => IsDirectionInverted);
                }
            }
        }
    }
}
