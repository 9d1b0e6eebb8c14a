/*
 * Holds one connection option for the connection page: a translated name, a device type and a
 * geometry, fixed at construction, plus three flags the page sets and that notify the view
 * whenever they are assigned.
 */
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    /// <summary>
    /// One way to reach the controller (USB, serial) as offered on the connection page, with the
    /// state the page gives it.
    /// </summary>
    public class ConnectionDevice : WpfModel
    {
        private ComStatus _connectionStatus;
        private bool _isConnected;
        private bool _isSelected;

        public TranslatedString Name { get; private set; }

        public ComDeviceType Type { get; private set; }

        public object Geometry { get; private set; }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the new status equals the old one.
        /// IsConnected and IsSelected behave the same way.
        /// </summary>
        public ComStatus ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                OnPropertyChanged(() => ConnectionStatus);
            }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                OnPropertyChanged(() => IsConnected);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Name, Type and Geometry have private setters and are assigned only here, so they keep
        /// these values for the object's lifetime.
        /// </summary>
        public ConnectionDevice(TranslatedString name, ComDeviceType type, object geometry)
        {
            Name = name;
            Type = type;
            Geometry = geometry;
        }
    }
}
