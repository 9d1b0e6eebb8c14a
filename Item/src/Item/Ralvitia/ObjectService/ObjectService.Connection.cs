/*
 * Keeps a link to a motion controller and runs one background heartbeat thread that does all
 * device traffic. While connected, the thread reads due subscriptions one at a time in round-robin
 * order, reads a fixed set of registers, checks torque, collects error codes and advances any
 * running movement. While a connection is requested, it retries the transport at an interval and
 * gives up after a limit. Connect only configures the transport and sets the status to
 * TRYCONNECTION; the heartbeat makes the actual connection and then runs OnStartConnection. Caller
 * threads and the heartbeat share state through DataLocker and SubscriptionLocker.
 */
namespace Item.Ralvitia.ObjectService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Logger;

    /// <summary>
    /// Each value is a separate bit, so modes combine with |. LogEvent tests Debug, Info, Success
    /// and Warn with HasFlag, and writes Error and Fatal log types whatever flags are set.
    /// </summary>
    [Flags]
    public enum LoggingMode
    {
        Debug = 1,
        Info = 2,
        Success = 4,
        Warn = 8,
        Fatal = 16
    }

    /// <summary>
    /// Only the first two members have explicit values; the rest number on from 1, so
    /// JustWatching_ReadOnly is 2 and Parametrier_ReadWrite is 5.
    /// </summary>
    public enum ObjectServiceMode
    {
        ReadOnly = 0,
        ReadWrite = 1,
        JustWatching_ReadOnly,
        ToSlow_ReadOnly,
        Normal_ReadWrite,
        Parametrier_ReadWrite
    }



    public partial class ObjectService : IObjectService, IDisposable
    {
        #region Fields

        #region Private Konstanten

        internal Dictionary<ComObjectType, ComObjectInfo> ComObjectExInfo = new Dictionary<ComObjectType, ComObjectInfo>();

        internal string[] Category = new string[MAXCATEGORIES];
        #endregion Private Konstanten

        #region Private Members

        /// <summary>
        /// Upper bound on the torque magnitude for the start-up ramp in DoMovement; forward runs
        /// stop raising below it, backward runs stop lowering above its negative.
        /// </summary>
        private double MaxAnfahrmoment = 1.0;
        /// <summary>
        /// Step added or subtracted per DoMovement pass. With passes every 100 ms, a ramp from 0
        /// reaches 0.5 after 25 passes (about 2.5 s) and the 1.0 cap after about 50.
        /// </summary>
        private double AnfahrmomentAccel = 0.020;


        /// <summary>
        /// The constructor hands this same dictionary instance to SGlobals.KOList, so entries seen
        /// there and here are the same objects.
        /// </summary>
        internal Dictionary<ComObjectType, ComObject> ComObjects = new Dictionary<ComObjectType, ComObject>();
        internal Dictionary<int, PositionInfo> PositionData = new Dictionary<int, PositionInfo>();


        /// <summary>
        /// Replaced by the constructor argument, whose default is Parametrier_ReadWrite.
        /// </summary>
        private ObjectServiceMode ServiceMode = ObjectServiceMode.JustWatching_ReadOnly;
        /// <summary>
        /// Replaced by the constructor argument, whose default also includes Debug.
        /// </summary>
        private LoggingMode ServiceLoggingMode = LoggingMode.Info | LoggingMode.Success | LoggingMode.Warn;

        /// <summary>
        /// Serializes access to the status backing fields and the ComObject-derived properties
        /// between caller threads and the heartbeat thread.
        /// </summary>
        private object DataLocker = new object();

        /// <summary>
        /// Gates the torque check in Heartbeat to at most once per 500 ms.
        /// </summary>
        private double UpdateTickInterval = 500; //ms


        /// <summary>
        /// Period for GetAllErrors and DoMovement. DoMovement's timer countdown of 100 per pass
        /// relies on this value.
        /// </summary>
        private double UpdateMovementInterval = 100;

        /// <summary>
        /// Pause between connection attempts; a value of 0 or less stops attempts entirely because
        /// Heartbeat checks it before trying.
        /// </summary>
        private double UpdateConnectionInterval = 100;
        

        /// <summary>
        /// At most one subscribed object is read per 10 ms slot. For example, 20 subscriptions need
        /// about 200 ms to all be read once, which fits under a 250 ms request interval.
        /// </summary>
        private double SubscriptionInterval = 10;


        /// <summary>
        /// Period for the position, I/O and error-code reads and, when enabled, the telegram read.
        /// </summary>
        private double AlwaysReadInterval = 50;

        private itemProductData itemProducts = new itemProductData();

        private List<ComObjectType> UpdateBacklog = new List<ComObjectType>();
        private object UpdateBacklogLocker = new object();

        /// <summary>
        /// The dictionary holds the request per object and the queue fixes the round-robin order.
        /// Subscribe and Unsubscribe change both only under SubscriptionLocker.
        /// </summary>
        private Dictionary<ComObjectType, SubscriptionRequest> SubscribedComObjects = new Dictionary<ComObjectType, SubscriptionRequest>();
        private List<ComObjectType> SubscribedComObjectQueue = new List<ComObjectType>();
        private object SubscriptionLocker = new object();

        private object PointerAccessLocker = new object();

        /// <summary>
        /// GetAllErrors either clears this list in place or replaces it with a new one.
        /// </summary>
        private List<string> _CurrentErrorCodes = new List<string>();

        private DateTime _lastConnectionTry = DateTime.MinValue;

        internal string ProjectName = "";
        internal string ProjectComment = "";

        #endregion Private Members

        #endregion Fields

        #region Properties

        /// <summary>
        /// Written by both Connect and the heartbeat, so each get and set takes DataLocker.
        /// </summary>
        public ComStatus ComStatus
        {
            get
            {
                lock (DataLocker)
                {
                    return this._ComStatus;
                }
            }
            internal set
            {
                lock (DataLocker)
                {
                    this._ComStatus = value;
                }
            }
        }
        public ComDeviceType ComDevice
        {
            get
            {
                lock (DataLocker)
                {
                    return this._ComDevice;
                }
            }
            private set
            {
                lock (DataLocker)
                {
                    this._ComDevice = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the connection; the empty setter makes assignment do nothing.
        /// </summary>
        public string ComPort { get  { return Connection.ComPort; } private set { } }
        public int USBIndex { get { return Connection.USBIndex; } private set { } }
        public MovementStatus MovementStatus
        {
            get
            {
                lock (DataLocker)
                {
                    return this._MovementStatus;
                }
            }
            // The event is raised while DataLocker is still held, so handlers run on the setter's
            // thread inside the lock. A handler that reads another locked property on the same
            // thread re-enters the lock without blocking.
            private set
            {
                lock (DataLocker)
                {
                    this._MovementStatus = value;
                    MovementStatusChanged?.Invoke(this);
                }
            }
        }
        public MovementMode MovementMode
        {
            get
            {
                lock (DataLocker)
                {
                    return this._MovementMode;
                }
            }
            private set
            {
                lock (DataLocker)
                {
                    this._MovementMode = value;
                    MovementStatusChanged?.Invoke(this);
                }
            }
        }
        /// <summary>
        /// Casts the int value that Get returns for STATUSWORD. It takes DataLocker like the
        /// stored-field properties.
        /// </summary>
        public StatusWord RALVITIAStatus { get { lock (DataLocker) { return (StatusWord)this.Get(ComObjectType.STATUSWORD).GetValue<int>(); } } private set { } }
        public int SerialNumber { get { lock (DataLocker) { return this.Get(ComObjectType.SERIALNUMBER).GetValue<int>(); } } private set { } }
        public string Name
        {
            get
            {
                lock (DataLocker)
                {
                    return this._Name;
                }
            }
            // Stores the name and passes it to WriteRALVITIAIdentification while DataLocker is
            // held. ReadRALVITIAIdentification sets the backing field directly, so reading a name
            // never writes it back.
            set
            {
                lock (DataLocker)
                {
                    this._Name = value;
                    this.WriteRALVITIAIdentification(value);
                }
            }
        }
        public BetriebsArt BetriebsArt { get { lock (DataLocker) { return (BetriebsArt)this.Get(ComObjectType.BETRIEBSART).GetValue<int>(); } } private set { } }
        public List<string> CurrentErrorCodes
        {
            // Returns the list itself, not a copy, so a caller holding it sees a later in-place
            // Clear from GetAllErrors.
            get
            {
                lock (DataLocker)
                {
                    return this._CurrentErrorCodes;
                }
            }
            private set
            {
                lock (DataLocker)
                {
                    this._CurrentErrorCodes = value;
                }
            }
        }
        public bool HasError { get { lock (DataLocker) { return this._CurrentErrorCodes.Count > 0; } } private set { } }
        public bool IsConnected { get { return this.ComStatus == ComStatus.CONNECTED; } private set { } }

        #endregion Properties

        #region Events

        public event Action<ObjectService, ComObject> RegisterChanged;
        public event Action<ObjectService, ComObject> RegisterUnitChanged;
        public event Action<ObjectService, List<SubscriptionDataPoint>> DataHistoryChanged;

        public event Action<ObjectService, MotorData> MotorChanged;
        public event Action<ObjectService, LinearUnitData> LMUChanged;
        public event Action<ObjectService, GearboxUnitData> GearboxChanged;
        public event Action<ObjectService, TempSensorData> TempSensorChanged;
        public event Action<ObjectService, LimitSwitchData> LimitSwitchChanged;
        /// <summary>
        /// Raised by both the MovementStatus and MovementMode setters.
        /// </summary>
        public event Action<ObjectService> MovementStatusChanged;

        public event Action<ObjectService> Connected;
        public event Action<ObjectService> Disconnected;
        public event Action<ObjectService, Item.Ralvitia.ObjectService.Logger.LogMessageEventArgs> LogMessage;

        /// <summary>
        /// Raised from Connect on the caller's thread, and from OnStartConnection and
        /// OnStopConnection on whichever thread runs them.
        /// </summary>
        public event Action<ObjectService> ConnectStatusChanged;
        /// <summary>
        /// Handlers receive the live CurrentErrorCodes list.
        /// </summary>
        public event Action<ObjectService, List<string>> ErrorsReported;

        public event Action<ObjectService, TelegramData> TelegramDataSend;
        #endregion Events

        #region Constructor


        /// <summary>
        /// Bei der Instanzierung der Service-Klasse können verschiedene Parameter mit übergeben werden, wie der Service arbeiten soll.
        /// </summary>
        /// <param name="Mode">Arbeitsmodus des Services bestimmt welche Funktionen freigegeben werden.</param>
        /// <param name="Logging">Der Service bietet verschiedene Logging-Arten an, so das ein reibungsloser Betrieb auch bei Fehlern dokumentiert wird</param>
        public ObjectService(ObjectServiceMode Mode = ObjectServiceMode.Parametrier_ReadWrite,
                             LoggingMode Logging = LoggingMode.Debug | LoggingMode.Info | LoggingMode.Success | LoggingMode.Warn)
        {
            this.ServiceMode = Mode;
            this.ServiceLoggingMode = Logging;

            // Logging is set up before anything else, because the later steps may log.
            Log.Initialize();

            // Static assignments: a second instance overwrites them, so the globals always refer
            // to the most recently constructed service.
            SGlobals.App = this;
            SGlobals.KOList = this.ComObjects;
            SGlobals.PositionData = this.PositionData;
            SGlobals.FeedConstant = 100;

            // The connection object must exist before InitKObjects and the subscriptions, and
            // InitKObjects must fill ComObjects before the loop below, because Subscribe indexes
            // ComObjects and throws for a missing key.
            this.Connection = new PelmeliaConnection(this);
            this.LoadProductDataFile();
            this.InitKObjects();
            this.LoadDefaultMinMaxValue();

            // Gives every volatile object a default 250 ms subscription without history, so it
            // refreshes once connected.
            foreach (var co in this.ComObjects.Values.Where(x => x.HasFlag(ComStatusFlags.VOLATILE)))
            {
                // Skips any object whose type name contains ERROR, plus position and digital I/O,
                // which UpdateAlwaysReadObjects already reads every 50 ms.
                if (!(co.ID.ToString().Contains("ERROR"))
                &&  co.ID != ComObjectType.POSACTUAL
                && co.ID != ComObjectType.DIGITALINPUTS
                && co.ID != ComObjectType.DIGITALOUTPUTS)
                {
                    this.Subscribe(new SubscriptionRequest { ComObject = co.ID , IntervalInMS = 250, SendHistory = false});
                }

            }

            // The thread starts at once, so the first Connect call only has to change ComStatus
            // for attempts to begin.
            this.ReStartThread();
        }

        #endregion Constructor

        #region IDisposable Support

        /// <summary>
        /// Only the first call acts. With disposing true it calls Disconnect, which also stops the
        /// heartbeat thread.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.Disconnect();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// StopThread is cleared first. A thread still running its loop then keeps going instead of
        /// exiting, and no second thread is created for it.
        /// </summary>
        internal void ReStartThread()
        {
            this.StopThread = false;

            if (this.ParametrierThread != null)
            {
                // A new thread is created only for the four ended or ending states. A running or
                // sleeping thread is left alone, since a started Thread cannot be started again.
                switch (this.ParametrierThread.ThreadState)
                {
                    case ThreadState.AbortRequested:
                    case ThreadState.Aborted:
                    case ThreadState.StopRequested:
                    case ThreadState.Stopped:

                        this.ParametrierThread = new Thread(this.Heartbeat);
                        this.ParametrierThread.Name = "ParametrierController";
                        this.ParametrierThread.Start();
                        break;
                }
                // For any other state the existing thread is kept and this method returns.
                return;
            }

            this.ParametrierThread = new Thread(this.Heartbeat);
            this.ParametrierThread.Name = "ParametrierController";
            this.ParametrierThread.Start();
        }

        /// <summary>
        /// Loops until StopThread, sleeping 1 ms per pass. Each task runs only when its own
        /// timestamp is older than its interval, so a slow device read in one task delays the
        /// others on the same pass.
        /// </summary>
        private void Heartbeat()
        {
            while (!StopThread)
            {
                Thread.Sleep(1);
                double ms;

                // No device reads happen during a firmware download; the else branch only acts in
                // TRYCONNECTION, so in that case the loop idles.
                if (this.IsConnected && !this.FirmwareDownloadActive)
                {
                    //##################################
                    // Subscribed ComObjects 
                    // Free to Request any value
                    ms = (DateTime.UtcNow - this.LastSubscriptionUpdate).TotalMilliseconds;

                    if (ms >= this.SubscriptionInterval)
                    {
                        // The timestamp is taken before the read, so intervals count from start to
                        // start.
                        this.LastSubscriptionUpdate = DateTime.UtcNow;
                        // The lock is held across the device read, so Subscribe and Unsubscribe on
                        // other threads wait until the read finishes.
                        lock (this.SubscriptionLocker)
                        {
                            this.UpdateNextVolatileComObjectFromController();
                        }
                    }


                    //##################################
                    // Constantly read a few registers 
                    ms = (DateTime.UtcNow - this.LastAlwaysReadUpdate).TotalMilliseconds;
                    if (ms >= this.AlwaysReadInterval)
                    {
                        this.LastAlwaysReadUpdate = DateTime.UtcNow;
                        this.UpdateAlwaysReadObjects();

                        // Telegram data rides on the 50 ms cadence and is read only after
                        // SubscribeToTelegram.
                        if (this.SubscribedToTelegram)
                            this.ReadTelegramData();
                    }
                    //##################################
                    // Check Drehmoment
                    ms = (DateTime.UtcNow - this.LastDrehmomentCheck).TotalMilliseconds;
                    if (ms >= this.UpdateTickInterval)
                    {
                        this.LastDrehmomentCheck = DateTime.UtcNow;
                        // Both conditions must hold: a non-zero CHECKDREHMOMENTACTIVE and bit
                        // 0x0004 set in BETRIEBSART. For example, BETRIEBSART 6 gives 6 & 4 = 4,
                        // so the check runs; 3 gives 0, so it is skipped.
                        if ((this.GetComObject(ComObjectType.CHECKDREHMOMENTACTIVE).Value != 0)
                         && ((this.GetComObject(ComObjectType.BETRIEBSART).Value & 0x0004) != 0))
                        {
                            this.CheckDrehmoment();
                        }
                    }
                    //##################################
                    // Movement
                    ms = (DateTime.UtcNow - this.LastUpdateMovement).TotalMilliseconds;

                    if (ms >= this.UpdateMovementInterval)
                    {
                        this.LastUpdateMovement = DateTime.UtcNow;

                        // Errors are gathered before the movement step on each 100 ms pass.
                        this.GetAllErrors();
                        this.DoMovement();
                    }
                }
                else
                {
                    //##################################
                    // Establish Connection...
                    if (this.ComStatus == ComStatus.TRYCONNECTION)
                    {
                        ms = (DateTime.UtcNow - this.LastUpdateConnection).TotalMilliseconds;

                        if (this.UpdateConnectionInterval > 0 && ms >= this.UpdateConnectionInterval)
                        {
                            this.LastUpdateConnection = DateTime.UtcNow;
                            // The counter rises before the limit check and is reset to 0 by
                            // Connect and OnStopConnection, so each Connect call gets the full
                            // allowance.
                            this.ConnectionAttempts++;

                            // After three failed attempts the service goes offline and reports the
                            // failure. No further Connect call is made on this tick.
                            if (this.ConnectionAttempts > MaxConnectionAttempts)
                            {
                                this.ComStatus = ComStatus.OFFLINE;
                                this.OnStopConnection(true);
                                this.LogEvent("Maximum attempts reached, going offline",
                                        (int)OSErrorCodes.ComConnectionFailed,
                                        true,
                                        Logger.LogType.Error);
                                continue;
                            }

                            try
                            {
                                // Returns NO on failure. Otherwise the returned type replaces
                                // ComDevice, so an AUTO request is stored as the concrete device,
                                // which OnStartConnection's RS232 test depends on.
                                ComDeviceType device = this.Connection.Connect(this.ComDevice);
                                if (device != ComDeviceType.NO)
                                {
                                    this.ComDevice = device;
                                    this.ComStatus = ComStatus.CONNECTED;

                                    // Runs on the heartbeat thread, so Connected and
                                    // ConnectStatusChanged handlers raised from it run there too.
                                    this.OnStartConnection();
                                }
                                else
                                {
                                    this.LogEvent("Connection attempt #" + this.ConnectionAttempts + " failed",
                                        (int)OSErrorCodes.ComConnectionSuccess,
                                        true,
                                        Logger.LogType.Warn);
                                }
                            }
                            catch (Exception exc)
                            {
                                this.LogEvent("Connection attempt #" + this.ConnectionAttempts + " failed",
                                        (int)OSErrorCodes.ComConnectionSuccess,
                                        true,
                                        Logger.LogType.Warn, exc);
                                // A thrown attempt leaves the service retrying after the next
                                // interval, just like a NO result.
                                this.ComStatus = ComStatus.TRYCONNECTION;
                            }
                        }
                    }
                }
            }
        }

        #endregion PrivateMethods

        #region PublicMethods
        //-----------------------
        //Connection with controller
        //-----------------------

        public void Connect(ComDeviceType _comDevice = ComDeviceType.AUTO, string UDP_IPAddress = "192.168.0.82", int UDP_Port = 8802, string COMPort = "AUTO", int USBIndex = 0, bool LoadAllComObjects = false)
        {
            // Stored for OnStartConnection, which reads it later on the heartbeat thread.
            this.ShouldLoadAllComObjectsOnConnection = LoadAllComObjects;
            // Recreates the heartbeat if Disconnect stopped it.
            this.ReStartThread();

            // An existing link is dropped by setting OFFLINE and closing the transport, without
            // OnStopConnection, so no Disconnected event fires. The OFFLINE status then lets the
            // check below switch to TRYCONNECTION.
            if (this.ComStatus == ComStatus.CONNECTED) // bereits verbunden
            {
                this.ComStatus = ComStatus.OFFLINE;
                this.Connection.Disconnect();
            }

            // NO means reuse the last requested device, and AUTO is used if none was ever set. For
            // example, Connect(RS232), then Disconnect, then Connect(NO) tries RS232 again.
            if (_comDevice != ComDeviceType.NO)
                this.ComDevice = this.LastTriedDevice = _comDevice;
            else
                this.ComDevice = this.LastTriedDevice;

            if (this.ComDevice == ComDeviceType.NO)
                this.ComDevice = ComDeviceType.AUTO;

            // All three transport settings are applied on every call, whichever device is chosen.
            this.Connection.SetRS232Port(COMPort);
            this.Connection.SetUDPIPAddress(UDP_IPAddress, UDP_Port);
            this.Connection.SetUSBIndex(USBIndex);
            this.ConnectionAttempts = 0;

            // Only OFFLINE becomes TRYCONNECTION; in any other state the heartbeat makes no
            // attempt.
            if (this.ComStatus == ComStatus.OFFLINE)
            {
                this.ComStatus = ComStatus.TRYCONNECTION;
            }

            string infotext = "";

            // The text only feeds the log line below; any other device value leaves it empty.
            switch (this.ComDevice)
            {
                case ComDeviceType.AUTO:
                    infotext = "USB: " + USBIndex + "|Serial: " + COMPort + "|UDP: " + UDP_IPAddress + ":" + UDP_Port;
                    break;
                case ComDeviceType.RS232:
                    infotext = "Serial: " + COMPort;
                    break;
                case ComDeviceType.UDP:
                    infotext = "UDP: " + UDP_IPAddress + ":" + UDP_Port;
                    break;
                case ComDeviceType.USB:
                    infotext = "USB: " + USBIndex;
                    break;
            }

            this.LogEvent("Connecting to RALVITIA via: " + infotext,
                            (int)OSErrorCodes.ComTryConnection,
                            true,
                            Logger.LogType.Info);
            // Raised on the caller's thread before any attempt has been made.
            ConnectStatusChanged?.Invoke(this);
        }

        public void Disconnect()
        {
            // Objects are restored while the link is still up; OnStopConnection then closes the
            // transport, marks the service offline and raises Disconnected before the thread is
            // stopped.
            this.RestoreObjects();
            this.OnStopConnection(true);

            try
            {
                this.StopThread = true;
                if (this.ParametrierThread != null)
                {
                    // Waits at most 500 ms, then drops the reference whether or not the thread has
                    // ended; any exception here is swallowed.
                    this.ParametrierThread.Join(500);
                    this.ParametrierThread = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs once per successful heartbeat connect, before Connected is raised, so handlers see
        /// objects already loaded or initialized.
        /// </summary>
        private void OnStartConnection()
        {
            this.ForceNoPositioningWithoutReference();
            this.ForceAngleEncoderLoadAndSaveMasks();

            if (this.ComDevice == ComDeviceType.RS232)
            {
                // Copies the baud rate from the shared serial port into the connection.
                this.Connection.SetBaudrate(SerialCom._serialPort.BaudRate);
            }

            // Either reads every object from the controller, or initializes objects from the
            // controller's product numbers, checks them and clears warnings and errors.
            if (this.ShouldLoadAllComObjectsOnConnection)
            {
                this.LoadAllComObjectsFromController(false);
            }
            else
            {
                this.InitializeComObjectsFromControllersProductNumbers();
                this.CheckObjects();
                this.ClearWarningsAndErrors();
            }

            ConnectStatusChanged?.Invoke(this);
            // Name and SerialNumber go through their properties, which take DataLocker.
            this.LogEvent("Connected to RALVITIA '" + this.Name + "' [" + this.SerialNumber + "]",
                        (int)OSErrorCodes.ComConnectionSuccess,
                        true,
                        Logger.LogType.Success);


            Connected?.Invoke(this);
        }

        /// <summary>
        /// With Permanently true it clears the device, sets OFFLINE, logs and raises Disconnected.
        /// In every case it resets attempts, closes the transport and invalidates objects; every
        /// call in this file passes true.
        /// </summary>
        private void OnStopConnection(bool Permanently)
        {
            if (Permanently)
            {
                this.ComDevice = ComDeviceType.NO;
                this.ComStatus = ComStatus.OFFLINE;
                this.LogEvent("Disconnected from RALVITIA '" + this.Name + "' [" + this.SerialNumber + "]",
                            (int)OSErrorCodes.ComConnectionSuccess,
                            true,
                            Logger.LogType.Info);
                Disconnected?.Invoke(this);
            }

            this.ConnectionAttempts = 0;
            this.Connection.Disconnect();

            // Every object loses VALID. Subscribed or volatile objects also lose HASVALUE and get
            // a state-change notice, so listeners learn that those values are gone.
            foreach (var c in this.ComObjects.Values)
            {
                c.ClearFlag(ComStatusFlags.VALID);
                if (this.SubscribedComObjectQueue.Contains(c.ID) || c.HasFlag(ComStatusFlags.VOLATILE))
                {
                    c.ClearFlag(ComStatusFlags.HASVALUE);
                    this.RaiseStateChanged(c.ID);
                }

            }
            ConnectStatusChanged?.Invoke(this);
        }

        //-----------------------
        //Heartbeat-Functions
        //-----------------------

        private void UpdateNextVolatileComObjectFromController()
        {
            // Reads at most one due subscription per call, continuing from where the last call
            // stopped.
            if (this.ComStatus == ComStatus.CONNECTED)
            {
                ComObjectType key;
                SubscriptionRequest scr;
                int counter = 0;

                if (this.SubscribedComObjectQueue.Count == 0)
                    return;

                while (true)
                {
                    // Wraps the cursor back to the start after the last entry.
                    if (this.NextUpdatedSubscribedComObject >= this.SubscribedComObjectQueue.Count)
                        this.NextUpdatedSubscribedComObject = 0;

                    key = this.SubscribedComObjectQueue[this.NextUpdatedSubscribedComObject];
                    scr = this.SubscribedComObjects[key];

                    this.NextUpdatedSubscribedComObject++;
                    counter++;

                    // An entry is due once more than its interval has passed since LastUpdated;
                    // the first due entry found is read.
                    if ((DateTime.UtcNow - scr.LastUpdated).TotalMilliseconds > scr.IntervalInMS)
                        break;

                    // Ends after one full lap plus one check with nothing due. For example, with 3
                    // entries none due, counter reaches 4 and the method returns.
                    if (counter > this.SubscribedComObjectQueue.Count)
                        return;
                }

                // Stamped before the read, so a failed or throwing read still waits a full
                // interval before retrying.
                scr.LastUpdated = DateTime.UtcNow;
                try
                {
                    // History is recorded only when the read reports success and SendHistory is
                    // set.
                    if (scr.ComObjectPtr.ReadKObject())
                    {
                        if (scr.SendHistory)
                        {
                            scr.History.Enqueue(new SubscriptionDataPoint { ComObject = scr.ComObject, Time = DateTime.UtcNow, Value = scr.ComObjectPtr.GetValue() });
                            // Keeps only the 20 newest points.
                            while (scr.History.Count > 20)
                                scr.History.Dequeue();

                            // Handlers get a new list built from the queue, not the queue itself.
                            DataHistoryChanged?.Invoke(this, scr.History.ToList<SubscriptionDataPoint>());
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Called every 50 ms while connected. It reads position and both I/O registers, then
        /// handles the error code.
        /// </summary>
        private void UpdateAlwaysReadObjects()
        {
            this.Get(ComObjectType.POSACTUAL).ReadKObject();
            this.Get(ComObjectType.DIGITALINPUTS).ReadKObject();
            this.Get(ComObjectType.DIGITALOUTPUTS).ReadKObject();

            // ERRORCODE is read only while the held ERRORCOUNT is above 0. Otherwise it is set to
            // 0 and its event is raised on every call.
            if (this.GetComObjectValue<int>(ComObjectType.ERRORCOUNT) > 0)
            {
                this.Get(ComObjectType.ERRORCODE).ReadKObject();
            }
            else
            {
                this.Get(ComObjectType.ERRORCODE).Value = 0;
                this.RaiseEvent(ComObjectType.ERRORCODE);
            }
        }

        /// <summary>
        /// Builds "main-sub" codes from three 32-bit main masks covering errors 1 to 96. For each
        /// set bit it fetches that main error's sub mask and uses bits 0 to 9. For example, bit 4
        /// of the first mask with sub mask 9 (bits 0 and 3) gives "05-00" and "05-03".
        /// </summary>
        private void GetAllErrors()
        {
            int err1 = this.GetComObjectValue<int>(ComObjectType.ERRORS_MAIN_1_32);
            int err2 = this.GetComObjectValue<int>(ComObjectType.ERRORS_MAIN_33_64);
            int err3 = this.GetComObjectValue<int>(ComObjectType.ERRORS_MAIN_65_96);
            bool newRelevantError = false;
            List<string> errorList = null;

            if (err1 != 0 || err2 != 0 || err3 != 0)
            {
                errorList = new List<String>();

                // The three masks are handled per bit position, so codes are listed in the order
                // 01, 33, 65, 02, 34 and so on.
                for (int i = 0; i < 32; i++)
                {
                    if (Bit.IsSet(err1, i))
                    {
                        int subErrIdx = this.GetComObjectValue<int>(ComObjectType.ERRORS_SUB_ERROR_INDEX, i + 1, ComObjectType.ERRORS_SUB_ERROR_0_9);
                        if (subErrIdx > 0)
                        {
                            for (int j = 0; j < 10; j++)
                            {
                                if (Bit.IsSet(subErrIdx, j))
                                {
                                    string s = (i + 1).ToString("00") + "-" + j.ToString("00");
                                    // Each code missing from the current list is logged once as a
                                    // warning and marks the result as new.
                                    if (!this.CurrentErrorCodes.Contains(s))
                                    {
                                        newRelevantError = true;
                                        this.LogEvent("Error: " + s, 0, false, LogType.Warn);
                                    }
                                    errorList.Add(s);
                                }
                            }
                        }
                        else
                        {
                            // A set main bit whose sub mask is 0 ends the method without updating
                            // CurrentErrorCodes or raising ErrorsReported.
                            return;
                        }
                    }
                    if (Bit.IsSet(err2, i))
                    {
                        int subErrIdx = this.GetComObjectValue<int>(ComObjectType.ERRORS_SUB_ERROR_INDEX, i + 33, ComObjectType.ERRORS_SUB_ERROR_0_9);
                        if (subErrIdx > 0)
                        {
                            for (int j = 0; j < 10; j++)
                            {
                                if (Bit.IsSet(subErrIdx, j))
                                {
                                    string s = (i + 33).ToString("00") + "-" + j.ToString("00");
                                    if (!this.CurrentErrorCodes.Contains(s))
                                    {
                                        newRelevantError = true;
                                        this.LogEvent("Error: " + s, 0, false, LogType.Warn);
                                    }
                                    errorList.Add(s);
                                }
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    if (Bit.IsSet(err3, i))
                    {
                        int subErrIdx = this.GetComObjectValue<int>(ComObjectType.ERRORS_SUB_ERROR_INDEX, i + 65, ComObjectType.ERRORS_SUB_ERROR_0_9);
                        if (subErrIdx > 0)
                        {
                            for (int j = 0; j < 10; j++)
                            {
                                if (Bit.IsSet(subErrIdx, j))
                                {
                                    string s = (i + 65).ToString("00") + "-" + j.ToString("00");
                                    if (!this.CurrentErrorCodes.Contains(s))
                                    {
                                        newRelevantError = true;
                                        this.LogEvent("Error: " + s, 0, false, LogType.Warn);
                                    }
                                    errorList.Add(s);
                                }
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                // With all masks zero, the list is cleared in place and reported once; later
                // passes stay silent while it stays empty.
                if (this.CurrentErrorCodes.Count > 0)
                {
                    this.CurrentErrorCodes.Clear();
                    ErrorsReported?.Invoke(this, this.CurrentErrorCodes);
                }
                return;
            }

            // Reports when a code is new or the count changed, so dropped codes are reported too.
            // The list is replaced, so a list handed out earlier keeps the old codes.
            if (newRelevantError || this.CurrentErrorCodes.Count != errorList.Count)
            {
                this.CurrentErrorCodes = errorList;
                ErrorsReported?.Invoke(this, this.CurrentErrorCodes);
            }
        }

        /// <summary>
        /// Does nothing unless MovementActive; otherwise it checks whether the current mode has
        /// finished and, for the two torque modes, advances the torque ramp.
        /// </summary>
        private void DoMovement()
        {
            if (!this.MovementActive)
                return;

            // NoMovement and any lower mode value end the movement normally.
            if (this.MovementMode <= MovementMode.NoMovement)
            {
                this.SetMovementStatus(MovementStatus.NORMALEND);
            }
            else if (this.MovementMode == MovementMode.CalibrateMotor)
            {
                // Bit 0 of the freshly read ident status marks the run as active. Once it is
                // clear, the tuned values are read back before the status is set.
                this.ComObjects[ComObjectType.IDENTMOKSTATUS].ReadKObject();
                int identStatus = this.ComObjects[ComObjectType.IDENTMOKSTATUS].Value;

                if ((identStatus & 0x0001) == 0)
                {
                    this.MovementActive = false;
                    this.ComObjects[ComObjectType.IDENTSTATUS].ReadKObject();
                    this.ComObjects[ComObjectType.CURRENTGAIN].ReadKObject();
                    this.ComObjects[ComObjectType.CURRENTTIME].ReadKObject();
                    this.ComObjects[ComObjectType.SPEEDCONTROLGAIN].ReadKObject();
                    this.ComObjects[ComObjectType.SPEEDCONTROLTIME].ReadKObject();
                    this.ComObjects[ComObjectType.SPEEDACTUALFILTER].ReadKObject();
                    this.ComObjects[ComObjectType.POSCONTROLGAIN].ReadKObject();
                    this.ComObjects[ComObjectType.RESOLVEROFFSET].ReadKObject();
                    this.ComObjects[ComObjectType.POLEPAIRS].ReadKObject();
                    this.ComObjects[ComObjectType.MOTOR_PHASEORDER].ReadKObject();
                    // An ident status of exactly 2 (IdentSuccess) ends the run normally. Any other
                    // finished state is an error, its code in the ident status.
                    this.SetMovementStatus(identStatus == 2 ? MovementStatus.NORMALEND : MovementStatus.ERROR);
                }
            }
            else if (this.MovementMode != MovementMode.CalibrateExtents)
            {
                if (this.MovementMode == MovementMode.MoveBackwards || this.MovementMode == MovementMode.MoveForward)
                {
                    // A non-zero timer holds the torque for 100 per pass, matching the 100 ms
                    // interval. For example, 300 holds it for three passes while the same torque
                    // is still written.
                    if (this.AnfahrmomentTimer != 0)
                    {
                        this.AnfahrmomentTimer -= 100;
                    }
                    else
                    {
                        // Uses the held STATUSWORD value, since this branch does not read it. If
                        // bit 0x1000 is clear, AnfahrenStop is called.
                        if ((this.ComObjects[ComObjectType.STATUSWORD].Value & 0x1000) == 0)
                        {
                            this.AnfahrenStop();
                        }

                        if (this.MovementMode == MovementMode.MoveForward)
                        {
                            // The ramp runs only while no start torque has been captured. When the
                            // speed reaches 60 or more, the current torque is stored as the start
                            // torque and the movement ends.
                            if (this.Anfahrmoment == 0)
                            {
                                if (this.ComObjects[ComObjectType.SPEEDACTUAL].dValue >= 60)
                                {
                                    this.Anfahrmoment = this.Drehmoment;
                                    this.SetMovementStatus(MovementStatus.NORMALEND);
                                }
                                else if (this.Drehmoment < this.MaxAnfahrmoment)
                                {
                                    this.Drehmoment += this.AnfahrmomentAccel;
                                }
                            }
                        }
                        else if (this.MovementMode == MovementMode.MoveBackwards && this.Anfahrmoment == 0)
                        {
                            if (this.ComObjects[ComObjectType.SPEEDACTUAL].dValue <= -60)
                            {
                                this.Anfahrmoment = this.Drehmoment;
                                this.SetMovementStatus(MovementStatus.NORMALEND);
                            }
                            else if (this.Drehmoment > -this.MaxAnfahrmoment)
                            {
                                this.Drehmoment -= this.AnfahrmomentAccel;
                            }
                        }
                    }

                    // Both registers get the same value on every pass of either torque mode,
                    // including passes held by the timer.
                    this.WriteComObject(ComObjectType.DREHMOMENTSOLLWERT, this.Drehmoment);
                    this.WriteComObject(ComObjectType.ANFAHRMOMENT, this.Drehmoment);
                }
                else if (this.MovementMode == MovementMode.MoveToWaypoint || this.MovementMode == MovementMode.MoveToPosition)
                {
                    // STATUSWORD is read fresh; bit 0x0008 set ends a waypoint or position move.
                    this.ComObjects[ComObjectType.STATUSWORD].ReadKObject();
                    if ((this.GetComObject(ComObjectType.STATUSWORD).Value & 0x0008) != 0)
                    {
                        this.SetMovementStatus(MovementStatus.NORMALEND);
                    }
                }
                else if (this.MovementMode == MovementMode.StartReferencingProcess)
                {
                    this.ComObjects[ComObjectType.STATUSWORD].ReadKObject();
                    // The run ends once bit 0x0800 is clear, and NULLIMPULSDISTANCE is read before
                    // the end is signalled.
                    if ((this.GetComObject(ComObjectType.STATUSWORD).Value & 0x0800) == 0)
                    {
                        this.ComObjects[ComObjectType.NULLIMPULSDISTANCE].ReadKObject();
                        this.SetMovementStatus(MovementStatus.NORMALEND);
                    }
                }
            }

            // These two calibration modes are checked after the chain above. In each, bit 0 of its
            // status register clear means it is done, and the results are read back.
            if (this.MovementMode == MovementMode.CalibrateMotorVoltage)
            {
                this.ComObjects[ComObjectType.MOTIDISTATUS].ReadKObject();
                if ((this.GetComObject(ComObjectType.MOTIDISTATUS).Value & 0x0001) == 0)
                {
                    this.ComObjects[ComObjectType.CURRENTGAIN].ReadKObject();
                    this.ComObjects[ComObjectType.CURRENTTIME].ReadKObject();
                    this.SetMovementStatus(MovementStatus.NORMALEND);
                }
            }

            if (this.MovementMode == MovementMode.CalibrateAngleEncoder)
            {
                this.ComObjects[ComObjectType.MOTIDWSTATUS].ReadKObject();
                if ((this.GetComObject(ComObjectType.MOTIDWSTATUS).Value & 0x0001) == 0)
                {
                    this.ComObjects[ComObjectType.POLEPAIRS].ReadKObject();
                    this.ComObjects[ComObjectType.RESOLVEROFFSET].ReadKObject();
                    this.ComObjects[ComObjectType.MOTOR_PHASEORDER].ReadKObject();
                    this.SetMovementStatus(MovementStatus.NORMALEND);
                }
            }
        }

        //-----------------------
        //Other methods
        //-----------------------

        public void LogEvent(string _Message, int _ErrorCode = 0, bool _ReportToUser = false, LogType _EventType = LogType.Info, Exception ex = null)
        {
            // Debug, Info, Success and Warn are written only when their flag is set; Success goes
            // to Log.Info. Error and Fatal are always written. A filtered message returns early
            // and is not reported to the user either.
            switch (_EventType)
            {
                case LogType.Debug:
                    if (this.ServiceLoggingMode.HasFlag(LoggingMode.Debug))
                        Log.Debug(_Message, ex);
                    else
                        return;
                    break;

                case LogType.Info:
                    if (this.ServiceLoggingMode.HasFlag(LoggingMode.Info))
                        Log.Info(_Message, ex);
                    else
                        return;
                    break;

                case LogType.Success:
                    if (this.ServiceLoggingMode.HasFlag(LoggingMode.Success))
                        Log.Info(_Message, ex);
                    else
                        return;
                    break;

                case LogType.Warn:
                    if (this.ServiceLoggingMode.HasFlag(LoggingMode.Warn))
                        Log.Warn(_Message, ex);
                    else
                        return;
                    break;

                case LogType.Error:
                    Log.Error(_Message, ex);
                    break;

                case LogType.Fatal:
                    Log.Fatal(_Message, ex);
                    break;
            }

            // Reporting happens after logging and only on request. A log type outside the switch
            // writes nothing but can still be reported.
            if (_ReportToUser)
            {
                LogMessage?.Invoke(this, new LogMessageEventArgs { Message = _Message, ErrorCode = _ErrorCode, ReportToUser = _ReportToUser, EventType = _EventType, Exception = ex });
            }
        }

        public int GetConnectionErrorValue()
        {
            return Connection.GetErrorValue();
        }

        /// <summary>
        /// Each request takes the lock separately, so the heartbeat can interleave reads between
        /// them.
        /// </summary>
        public void Subscribe(List<SubscriptionRequest> RequestedSubscriptions)
        {
            foreach (var psr in RequestedSubscriptions)
            {
                this.Subscribe(psr);
            }
        }

        public void Unsubscribe(List<ComObjectType> ComObjectList)
        {
            foreach (ComObjectType cot in ComObjectList)
            {
                this.Unsubscribe(cot);
            }
        }

        public void Subscribe(SubscriptionRequest RequestedSubscription)
        {
            lock (this.SubscriptionLocker)
            {
                // An unknown object type throws here before anything is stored. Subscribing again
                // replaces the request but keeps the object's place in the queue.
                RequestedSubscription.ComObjectPtr = this.ComObjects[RequestedSubscription.ComObject];
                this.SubscribedComObjects[RequestedSubscription.ComObject] = RequestedSubscription;
                if (!this.SubscribedComObjectQueue.Contains(RequestedSubscription.ComObject))
                    this.SubscribedComObjectQueue.Add(RequestedSubscription.ComObject);
            }
        }

        public bool IsSubscribed(ComObjectType ComObject)
        {
            lock (this.SubscriptionLocker)
            {
                return this.SubscribedComObjects.ContainsKey(ComObject);
            }
        }

        public void Unsubscribe(ComObjectType ComObject)
        {
            lock (this.SubscriptionLocker)
            {
                // Removing a type that is not subscribed has no effect. The cursor goes back to 0,
                // so the round-robin restarts from the first entry.
                this.SubscribedComObjects.Remove(ComObject);
                this.SubscribedComObjectQueue.Remove(ComObject);
                this.NextUpdatedSubscribedComObject = 0;
            }
        }

        public void SubscribeToTelegram()
        {
            // Read by the heartbeat on its 50 ms cadence.
            this.SubscribedToTelegram = true;
        }

        public void UnsubscribeFromTelegram()
        {
            this.SubscribedToTelegram = false;
        }

        /// <summary>
        /// Packs the three int values high byte first into 12 bytes, decodes them as ASCII and
        /// removes NUL characters. For example, the value 0x41424300 yields "ABC" followed by a
        /// removed NUL.
        /// </summary>
        private void ReadRALVITIAIdentification()
        {
            var KO1 = this.GetComObject(ComObjectType.ILMUNAME1);
            var KO2 = this.GetComObject(ComObjectType.ILMUNAME2);
            var KO3 = this.GetComObject(ComObjectType.ILMUNAME3);

            // If any of the three objects is missing, the name stays unchanged.
            if (KO1 != null && KO2 != null && KO3 != null)
            {
                byte[] wert = new byte[12];
                int temp;

                temp = KO1.GetValue<int>();
                wert[0] = (byte)((temp >> 24));
                wert[1] = (byte)((temp >> 16));
                wert[2] = (byte)((temp >> 8));
                wert[3] = (byte)((temp));

                temp = KO2.GetValue<int>();
                wert[4] = (byte)((temp >> 24));
                wert[5] = (byte)((temp >> 16));
                wert[6] = (byte)((temp >> 8));
                wert[7] = (byte)((temp));

                temp = KO3.GetValue<int>();
                wert[8] = (byte)((temp >> 24));
                wert[9] = (byte)((temp >> 16));
                wert[10] = (byte)((temp >> 8));
                wert[11] = (byte)((temp));

                ASCIIEncoding encoder = new ASCIIEncoding();
                // ASCIIEncoding turns bytes above 0x7F into '?'. Replace removes NUL characters
                // anywhere in the string, not only at the end.
                string temp_name = encoder.GetString(wert).Replace("\0", "");

                // All three objects carry the whole name as their string form.
                KO1.str = temp_name;
                KO2.str = temp_name;
                KO3.str = temp_name;
                // Setting the backing field skips the Name setter, so nothing is written back to
                // the controller and DataLocker is not taken.
                this._Name = temp_name;
            }
        }

        #endregion PublicMethods
    }
}
