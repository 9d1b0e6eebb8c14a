using LanriRen.AFW.Shared;
using item.FenriVo.Models.InitialOperation;

namespace item.FenriVo.Models
{
    /// <summary>
    /// The connected product: its controller and motor; pages follow both through PropertyChanged.
    /// </summary>
    public class ProductData : WpfModel
    {
        private ControllerData _controller;
        private MotorData _motor;

        public ControllerData Controller
        {
            get { return _controller; }
            set { _controller = value; OnPropertyChanged(() => Controller); }
        }

        public MotorData Motor
        {
            get { return _motor; }
            set { _motor = value; OnPropertyChanged(() => Motor); }
        }
    }

    public class ControllerData
    {
        /// <summary>
        /// Gets or sets the controller series, e.g. "BL" or "C3".
        /// </summary>
        public string Series { get; set; }

        public bool RequiresDin4 { get; set; }

        public bool RequiresDin5 { get; set; }
    }

    public class RegisterChangedInfo
    {
    }
}
