/*
 * Wizard page view model for choosing how to connect. It offers RS232, UDP and USB entries, asks
 * the service to connect with the chosen type, and mirrors the model's selected device and
 * connection status onto those entries. The constructor fills the entries and syncs them once with
 * the model. It then re-syncs them whenever the ConnectionStatus value changes. A connect run
 * subscribes to the service's LoadingEnded once and highlights the next step when loading ends,
 * and the page validates only while the model's connection status value is 1.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using LanriRen.AFW.Shared.Translation;
using LanriRen.AFW.Wpf.Translation;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Services;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperation
{
    public class Connection : WizardPage
    {
        #region STATIC FELDER

        /// <summary>
        /// Resolved once per type from resources under the key "ConnectCommand" and shared by all
        /// instances; the constructor binds it to this instance's handlers.
        /// </summary>
        private static readonly ICommand WizardPageConnectCommand = GetResource<ICommand>( "ConnectCommand" );

        #endregion

        #region ÖFFENTLICHE ENUM-WERTE

        /// <summary>entspricht dem Bearbeitungsschritt, der auf der Seite als nächste ausgeführt werden muss</summary>
        public enum ProcessSteps
        {
            None   = 0,
            Next   = 1            
        }

        #endregion

        #region PRIVATE FELDER

        /// <summary>
        /// Backing field for HighlightedStep; set to None on every status sync and to Next when
        /// loading ends.
        /// </summary>
        private ProcessSteps _highlightedStep;
        IServiceInterface _service;
     
        #endregion

        #region ÖFFENTLICHE EIGENSCHAFTEN

        /// <summary>aktuell zu bearbeitende Seite/Schritt</summary>
        public ProcessSteps HighlightedStep
        {
            get { return _highlightedStep; }
            private set
            {
                _highlightedStep = value;
                OnPropertyChanged( () => HighlightedStep );
            }
        }

        /// <summary>alle auswählbaren Verbindungen</summary>
        public ObservableCollection<ConnectionDevice> ConnectionDevices { get; private set; }

        /// <summary>Referenz auf das <see cref="Models.InitialOperation.Connection">DAM</see></summary>
        public new Models.InitialOperation.Connection Model
        {
            get { return (Models.InitialOperation.Connection) base.Model; }
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Order matters: the entries must exist before SetDeviceStatus walks them, and the initial
        /// sync runs before the subscription so the view starts from the current model state.
        /// </summary>
        public Connection(IServiceInterface service)
            : base( service.GetConnection() )
        {
            _service = service;

            ConnectionDevices = new ObservableCollection<ConnectionDevice>();

            // FillConnectionDevicesCollection
            ConnectionDevices.Add( new ConnectionDevice( new TranslatedString( "Text_RS232" ), ConnectionDevice.ConnectionType.RS232, GetResource<object>( "Rs232Geometry" ) ) );
            ConnectionDevices.Add( new ConnectionDevice( new TranslatedString( "Text_UDP" ), ConnectionDevice.ConnectionType.UDP, GetResource<object>( "UdpGeometry" ) ) );
            ConnectionDevices.Add( new ConnectionDevice( new TranslatedString( "Text_USB" ), ConnectionDevice.ConnectionType.USB, GetResource<object>( "UsbGeometry" ) ) );

            SetDeviceStatus();
            Model.ConnectionStatus.PropertyChanged += ConnectionStatus_PropertyChanged;

            InitializeCommandBindings();
            IsSelectable = true;

            Title = new TranslatedString( "Title_Connection" );
            HelpResource = "InitialOperationConnectionHelp";
        }

        #endregion

        #region PRIVATE METHODEN

        /// <summary>zu verwendende Commandhandler aktivieren/setzen</summary>
        private void InitializeCommandBindings()
        {
            // The generic overload makes the command parameter a ConnectionType, so the view
            // supplies the device type of the button pressed.
            CommandHandler.Register<ConnectionDevice.ConnectionType>( WizardPageConnectCommand, ConnectCanExecute, Connect );
        }

        /// <summary>gibt an, ob <see cref="Connect"/> ausgeführt werden kann</summary>
        private bool ConnectCanExecute( ConnectionDevice.ConnectionType parameter )
        {
            // Connecting is offered in every state, whatever the current connection status.
            return true;
        }

        /// <summary>Verbindung zum item.NET100 aufbauen</summary>
        public void Connect( ConnectionDevice.ConnectionType parameter )
        {
            // Subscribed before calling Connect so that a LoadingEnded raised while Connect is
            // still running is not missed.
            _service.LoadingEnded += OnServiceLoadingEnded;
            _service.Connect( (int)parameter );
        }

        private void ConnectionStatus_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only changes of the status value trigger a re-sync; other property notifications are
            // ignored.
            if( e.PropertyName.Equals( "Value" ) )
            {
                SetDeviceStatus();
                // Makes WPF re-query CanExecute on all commands so buttons reflect the new status.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        private void SetDeviceStatus()
        {
            // Every entry is first reset to Offline, unconnected and unselected, so only the entry
            // matching the model's device keeps a live state.
            foreach( ConnectionDevice item in ConnectionDevices )
            {
                // Set default states.
                item.ConnectionStatus = ConnectionDevice.States.Offline;
                // reset the highlighted step
                HighlightedStep = ProcessSteps.None;

                item.IsConnected = false;
                item.IsSelected = false;

                if( (int)item.Type == (int)Model.ConnectionDevice.Value )
                {
                    // Example: the model device equals (int)UDP and the status is Connected, so
                    // the UDP entry becomes connected and selected while RS232 and USB stay
                    // Offline and unselected.
                    item.ConnectionStatus = (ConnectionDevice.States)Model.ConnectionStatus.Value;

                    if( item.ConnectionStatus == ConnectionDevice.States.EstablishConnection )
                    {
                        item.IsSelected = true;
                    }
                    else if( item.ConnectionStatus == ConnectionDevice.States.Connected )
                    {
                        item.IsConnected = true;
                        item.IsSelected = true;
                    }
                }
            }
        }
        
        private void OnServiceLoadingEnded( object sender, EventArgs e )
        {
            // Unsubscribed on the first call so the handler reacts to one completion and then
            // detaches.
            _service.LoadingEnded -= OnServiceLoadingEnded;
            HighlightedStep = ProcessSteps.Next;
        }

        #endregion

        #region ÖFFENTLICHE METHODEN

        // method of the base wizardpage class
        public override void ValidateData()
        {
            // check if normal connection status, meaning connected!
            if( (int)Model.ConnectionStatus.Value == 1 ) // 1 for connected
            {
                IsValidated = true;
                return;
            }

            // not connected
            IsValidated = false;
        }

        /// <summary>
        /// Clears the highlight before handing over to the base page.
        /// </summary>
        public override void ApplyData()
        {
            HighlightedStep = ProcessSteps.None;



            base.ApplyData();
        }

        public override void Reset()
        {
            // The base reset runs first; the command re-query after it updates button states to
            // the reset data.
            base.Reset();

            // Update button states.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        #endregion
    }
}
