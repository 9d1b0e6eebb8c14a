using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using item.FenriVo.Interop.DataWrapper;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Services;
using Item.Ralvitia.ObjectService;
using Item.Ralvitia.ObjectService.Logger;
using OS = Item.Ralvitia.ObjectService;
using Services = item.FenriVo.Services;

namespace item.FenriVo.Interop
{
    /// <summary>
    /// The service the pages call: owns the device library's ObjectService, hands out models whose
    /// data objects are wrappers bound to controller objects, and runs commands in order on the
    /// scheduler thread. The controller is found through the main program's settings
    /// (ControllerUdpAddress, ControllerUdpPort, ControllerComPort, ControllerUsbIndex).
    /// </summary>
    public partial class ServiceInterface : IServiceInterface, IDisposable
    {
        private readonly ObjectService _objectService;
        private readonly SchedulerThread _scheduler;
        private readonly Dictionary<ComObjectType, List<IDataWrapper>> _wrappers = new Dictionary<ComObjectType, List<IDataWrapper>>();
        private readonly List<Tuple<IArrayWrapper, Func<int, object>, int[]>> _arrays = new List<Tuple<IArrayWrapper, Func<int, object>, int[]>>();
        private readonly Dictionary<Type, object> _models = new Dictionary<Type, object>();
        private readonly object _syncRoot = new object();
        // The wrapper table's own lock: the library announces changes under its record lock, so
        // nothing else is taken under this one.
        private readonly object _wrapperLock = new object();
        private readonly HashSet<IDataWrapper> _readOnly = new HashSet<IDataWrapper>();
        private readonly IGuiDispatcher _dispatcher;

        public event Action<ActionEventArgs> ActionCompleted;
        public event Action<Models.Parameters.Interop.TelegramEventArgs> TelegramUpdated;
        public event Action<Models.RegisterChangedInfo> RegisterUpdated;
        public event Action<string> TransmissionError;
        public event Action<List<string>> ErrorsReported;
        public event Action<Models.InitialOperation.MotorData> MotorDataChanged;
        public event Action InvalidReception;
        public event Action UnsupportedFileVersion;
        public event Action FileLoadingError;
        public event Action FileSavingError;
        public event Action<string> LoadingStarted;
        public event Action LoadingEnded;
        public event Action DataLoaded;
        public event Action Connected;
        public event Action Disconnected;
        public event Action<Models.Parameters.Interop.TelegramStructure> TelegramStructureChanged;

        public ServiceInterface() : this(null)
        {
        }

        /// <summary>
        /// Controller values and the events the pages handle reach the models through the dispatcher
        /// (the main program's UI thread); without one, on the thread that reads them.
        /// </summary>
        public ServiceInterface(IGuiDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _objectService = new ObjectService(ObjectServiceMode.Parametrier_ReadWrite, LoggingMode.Info | LoggingMode.Success | LoggingMode.Warn);
            _scheduler = new SchedulerThread();

            _objectService.RegisterChanged += OnRegisterChanged;
            // The product data first: the pages choose their lists by it before the values arrive.
            _objectService.Connected += s => { RefreshProductData(GetProductData()); RefreshAll(); Run(ReadPositionCache); ToModels(() => Connected?.Invoke()); };
            _objectService.Disconnected += s => ToModels(() => Disconnected?.Invoke());
            _objectService.ConnectStatusChanged += s => ToModels(() =>
            {
                _connectionDevice.Value = (int)s.ComDevice;
                _connectionStatus.Value = (int)s.ComStatus;
            });
            _objectService.MovementStatusChanged += s => ToModels(OnMovementStatusChanged);
            _movement.PropertyChanged += OnMovementSet;
            _objectService.ErrorsReported += (s, errors) => ErrorsReported?.Invoke(errors);
            _objectService.MotorChanged += (s, motor) => MotorDataChanged?.Invoke(ToModel(motor));
            _objectService.TelegramDataSend += (s, telegram) => ToModels(() => TelegramUpdated?.Invoke(ToModel(telegram)));
            _objectService.LogMessage += OnLogMessage;
            _scheduler.ErrorOccured += OnLogMessage;
        }

        #region Connection

        public bool IsConnected { get { return _objectService.IsConnected; } }

        /// <summary>
        /// Connects with the chosen device; address, port, serial port and USB index come from the
        /// main program's settings.
        /// </summary>
        public void Connect(Services.ComDeviceType device, bool requireConnection = true)
        {
            int port, usbIndex;
            _objectService.Connect(
                MapByName<OS.ComDeviceType>(device),
                AppSettings.Get("ControllerUdpAddress") ?? "127.0.0.1",
                int.TryParse(AppSettings.Get("ControllerUdpPort"), out port) ? port : 8802,
                AppSettings.Get("ControllerComPort") ?? "AUTO",
                int.TryParse(AppSettings.Get("ControllerUsbIndex"), out usbIndex) ? usbIndex : 0);
        }

        public void Disconnect()
        {
            _objectService.Disconnect();
        }

        /// <summary>
        /// Ends the connection; models keep working on the values held by the service.
        /// </summary>
        public void WorkOffline()
        {
            _objectService.Disconnect();
        }

        public void ShutDown()
        {
            Dispose();
        }

        public void Dispose()
        {
            _scheduler.ErrorOccured -= OnLogMessage;
            _scheduler.Dispose();
            _objectService.Dispose();
        }

        public string IdentMOKStatus { get { return _objectService.IdentMOKStatus.ToString(); } }

        public string IdentMOKError { get { return _objectService.IdentMOKError.ToString(); } }

        public void SetName(string Name)
        {
            _objectService.Name = Name;
        }

        private void OnLogMessage(ObjectService sender, LogMessageEventArgs e)
        {
            if (e.ReportToUser && (e.EventType == LogType.Error || e.EventType == LogType.Warn || e.EventType == LogType.Fatal))
                TransmissionError?.Invoke(e.Message);
        }

        #endregion

        #region Wrappers bound to controller objects

        /// <summary>
        /// A wrapper of the data type asked for, bound to the controller object, filled with its
        /// value and registered so controller changes reach it and its changes reach the controller.
        /// </summary>
        private TData Bind<TData>(ComObjectType id) where TData : DataObject
        {
            return (TData)BindWrapper(typeof(TData), id, false);
        }

        /// <summary>
        /// A wrapper of its own that follows the controller object and writes nothing back: a
        /// selection the controller takes through a command. A read replaces what was typed.
        /// </summary>
        private TData BindReadOnly<TData>(ComObjectType id) where TData : DataObject
        {
            return (TData)BindWrapper(typeof(TData), id, true);
        }

        private IDataWrapper BindWrapper(Type type, ComObjectType id, bool readOnly)
        {
            IDataWrapper wrapper;
            lock (_wrapperLock)
            {
                List<IDataWrapper> list;
                if (!_wrappers.TryGetValue(id, out list))
                    _wrappers[id] = list = new List<IDataWrapper>();

                var existing = readOnly ? null : list.FirstOrDefault(x => type.IsInstanceOfType(x) && !_readOnly.Contains(x));
                if (existing != null)
                    return existing;

                wrapper = CreateWrapper(type, id);
                list.Add(wrapper);
                if (readOnly)
                    _readOnly.Add(wrapper);
                else
                    ((DataObject)wrapper).PropertyChanged += OnWrapperChanged;
            }
            Refresh(wrapper);
            return wrapper;
        }

        /// <summary>
        /// Binds each data member of a model whose members are named after the controller objects
        /// they stand for (ComObject.Name).
        /// </summary>
        private TModel BindByName<TModel>(TModel model)
        {
            var bind = typeof(ServiceInterface).GetMethod("Bind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            foreach (var property in typeof(TModel).GetProperties().Where(p => typeof(DataObject).IsAssignableFrom(p.PropertyType)))
            {
                ComObjectType id = SGlobals.KOList.First(o => o.Value.Name == property.Name).Key;
                property.SetValue(model, bind.MakeGenericMethod(property.PropertyType).Invoke(this, new object[] { id }));
            }
            return model;
        }

        private static IDataWrapper CreateWrapper(Type type, ComObjectType id)
        {
            if (type == typeof(IntData)) return new IntWrapper(id);
            if (type == typeof(UIntData)) return new UIntWrapper(id);
            if (type == typeof(DoubleData)) return new DoubleWrapper(id);
            if (type == typeof(StringData)) return new StringWrapper(id);
            if (type == typeof(BitmaskData)) return new BitmaskWrapper(id);
            if (type == typeof(WordData)) return new WordWrapper(id);
            throw new NotSupportedException(type.Name);
        }

        /// <summary>
        /// An array wrapper over an index object and a value object, read for the given indices.
        /// </summary>
        private TArray BindArray<TArray, TValue>(IArrayWrapper array, ComObjectType indexId, params int[] indices)
        {
            var binding = Tuple.Create<IArrayWrapper, Func<int, object>, int[]>(
                array, i => _objectService.GetComObjectValue<TValue>(indexId, i, array.ObjectId), indices);
            lock (_wrapperLock)
                _arrays.Add(binding);
            ((DataObject)array).PropertyChanged += OnWrapperChanged;
            RefreshArray(binding);
            return (TArray)array;
        }

        internal DoubleWrapper GetDoubleWrapper(ComObjectType id)
        {
            lock (_wrapperLock)
            {
                List<IDataWrapper> list;
                return _wrappers.TryGetValue(id, out list) ? list.OfType<DoubleWrapper>().FirstOrDefault() : null;
            }
        }

        /// <summary>
        /// Reads the object from the controller into the wrapper, unless the wrapper holds a change
        /// still to be written (or, with force, after that write; a read-only wrapper has none).
        /// </summary>
        private void Refresh(IDataWrapper wrapper, bool force = false)
        {
            var source = _objectService.GetComObject(wrapper.ObjectId);
            if (source != null)
                ReadInto(wrapper, source, force);
        }

        private void ReadInto(IDataWrapper wrapper, ComObject source, bool force = false)
        {
            lock (_wrapperLock)
                force |= _readOnly.Contains(wrapper);
            ToModels(() =>
            {
                if (force || !((DataObject)wrapper).HasChanged)
                    wrapper.ReadValues(source);
            });
        }

        private void RefreshArray(Tuple<IArrayWrapper, Func<int, object>, int[]> array)
        {
            foreach (var index in array.Item3)
            {
                var value = array.Item2(index);
                ToModels(() => array.Item1.SetValue(index, value));
            }
        }

        /// <summary>
        /// Reads every bound object again, e.g. after connecting or loading a file.
        /// </summary>
        private void RefreshAll()
        {
            List<IDataWrapper> wrappers;
            List<Tuple<IArrayWrapper, Func<int, object>, int[]>> arrays;
            lock (_wrapperLock)
            {
                wrappers = _wrappers.Values.SelectMany(x => x).Where(x => !(x is IArrayWrapper)).ToList();
                arrays = _arrays.ToList();
            }
            wrappers.ForEach(x => Refresh(x));
            arrays.ForEach(RefreshArray);
        }

        /// <summary>
        /// A controller change reaches every wrapper bound to that object, except one whose change
        /// is still to be written.
        /// </summary>
        private void OnRegisterChanged(ObjectService sender, ComObject comObject)
        {
            List<IDataWrapper> list;
            lock (_wrapperLock)
            {
                if (!_wrappers.TryGetValue(comObject.ID, out list))
                    return;
                list = list.ToList();
            }
            list.ForEach(x => ReadInto(x, comObject));
        }

        /// <summary>
        /// A change made on a model is written to the controller on the scheduler thread, then read
        /// back, which ends the pending change.
        /// </summary>
        private void OnWrapperChanged(object sender, PropertyChangedEventArgs e)
        {
            var data = (DataObject)sender;
            if (!data.HasChanged || data.IsRefreshing)
                return;
            var wrapper = (IDataWrapper)sender;
            _scheduler.ExecuteAsync(() =>
            {
                wrapper.WriteChanges(_objectService);
                if (!(wrapper is IArrayWrapper))
                    Refresh(wrapper, true);
            });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Enums that differ between the contract and the device library are mapped by name: their
        /// numbers differ, so a cast would send another command.
        /// </summary>
        internal static TTarget MapByName<TTarget>(Enum value) where TTarget : struct
        {
            return (TTarget)Enum.Parse(typeof(TTarget), value.ToString());
        }

        /// <summary>
        /// Hands a change of the models to the UI thread, in order.
        /// </summary>
        private void ToModels(Action change)
        {
            if (_dispatcher != null)
                _dispatcher.BeginInvoke(change);
            else
                change();
        }

        private Task Run(Action action)
        {
            return _scheduler.ExecuteAsync(action);
        }

        private async Task<T> Run<T>(Func<T> function)
        {
            T result = default(T);
            await _scheduler.ExecuteAsync(() => result = function());
            return result;
        }

        private T Model<T>(Func<T> create)
        {
            lock (_syncRoot)
            {
                object model;
                if (!_models.TryGetValue(typeof(T), out model))
                    _models[typeof(T)] = model = create();
                return (T)model;
            }
        }

        #endregion
    }
}
