/*
 * Wizard start page that offers USB and RS232 connections and completes itself once the service
 * reports a connection. Changes to the page model's ConnectionStatus Value redraw the two device
 * entries through SetDeviceStatus. The service's Connected and Disconnected events run
 * ConnectionChanged, which revalidates, finishes and disables the page on success, and then
 * refreshes command enablement. The connect command takes the device type as its parameter and is
 * enabled only while no connection exists.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Services;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class Connection : WizardPage
    {
        /// <summary>
        /// Shared command taken from the resources. It is looked up once for all instances, and
        /// each instance registers its handler on it.
        /// </summary>
        private static readonly ICommand WizardPageConnectCommand = GetResource<ICommand>("ConnectCommand");
        private IServiceInterface _service;
        public ObservableCollection<ConnectionDevice> ConnectionDevices { get; private set; }

        /// <summary>
        /// Typed view of the model that was passed to the base constructor.
        /// </summary>
        public new item.FenriVo.Models.InitialOperationNew.Connection Model
        {
            get { return (item.FenriVo.Models.InitialOperationNew.Connection)base.Model; }
        }
        
        public Connection(IServiceInterface service)
            : base (service.GetConnectionNew())
        {
            _service = service;
            // One handler for both events, so any connect or disconnect revalidates the page.
            _service.Connected += ConnectionChanged;
            _service.Disconnected += ConnectionChanged;

            Title = new TranslatedString("Title_Start");
            HelpResource = "InitialOperationConnectionHelp";

            ConnectionDevices = new ObservableCollection<ConnectionDevice>();

            // Only these two devices are offered. SetDeviceStatus matches their Type against the
            // model's device number.
            ConnectionDevices.Add(new ConnectionDevice(new TranslatedString("Text_USB"),
                                                       ComDeviceType.USB,
                                                       GetResource<object>("UsbGeometry")));
            ConnectionDevices.Add(new ConnectionDevice(new TranslatedString("Text_RS232"),
                                                       ComDeviceType.RS232,
                                                       GetResource<object>("Rs232Geometry")));

            Model.ConnectionStatus.PropertyChanged += ConnectionStatusChanged;
            // Initial sync, so the entries show the current status before the first change event
            // arrives.
            SetDeviceStatus();

            InitializeCommandBindings();

            IsSelectable = true;
        }


        private void InitializeCommandBindings()
        {
            // The command parameter must be a ComDeviceType. The extra true argument is passed to
            // Connect as it is.
            CommandHandler.Register(WizardPageConnectCommand, ConnectCanExecute, (ComDeviceType device) => _service.Connect(device, true));
        }

        private bool ConnectCanExecute(ComDeviceType parameter)
        {
            return _service.IsConnected == false;
        }

        private void ConnectionStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                SetDeviceStatus();
            }
        }

        private void ConnectionChanged()
        {
            ValidateData();

            // Only a connection advances the wizard. Setting IsAvailable to false keeps the user
            // from returning, and on a disconnect ValidateData makes the page available again.
            if (IsValidated)
            {
                OnFinished();
                IsAvailable = false; // disable the page when going to next page
            }

            // WPF does not re-query CanExecute on service events by itself, so this forces
            // ConnectCanExecute to run again.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Every entry is first reset to offline, unconnected and unselected. Only the entry whose
        /// enum value equals Model.ConnectionDevice then takes the model's status. Example: the
        /// device number is (int)USB and the status is CONNECTED, so USB ends up connected and
        /// selected while RS232 stays offline. TRYCONNECTION selects the entry without marking it
        /// connected, and any other status only sets ConnectionStatus.
        /// </summary>
        private void SetDeviceStatus()
        {
            foreach (ConnectionDevice device in ConnectionDevices)
            {
                device.ConnectionStatus = ComStatus.OFFLINE;
                device.IsConnected = false;
                device.IsSelected = false;

                if ((int)device.Type == Model.ConnectionDevice.Value)
                {
                    device.ConnectionStatus = (ComStatus)Model.ConnectionStatus.Value;

                    if (device.ConnectionStatus == ComStatus.TRYCONNECTION)
                    {
                        device.IsSelected = true;
                    }
                    else if (device.ConnectionStatus == ComStatus.CONNECTED)
                    {
                        device.IsConnected = true;
                        device.IsSelected = true;
                    }
                }
            }
        }

        public override void ValidateData()
        {
            // The service's connection state is the only criterion. A failed check always makes
            // the page available again.
            IsValidated = _service.IsConnected;
            if (IsValidated == false)
            {
                IsAvailable = true;
            }
        }

        public override void Reset()
        {
            ValidateData();
        }

        public override void OnActive()
        {
            ValidateData();
        }
    }
}
