/*
 * Backs a Profibus/Profinet parameter page: it mirrors values of the Profibus model from the
 * service into bindable properties and writes the user's choices back to that model. Changes flow
 * both ways. PropertyChanged handlers on the model's parameters fill the view properties, and the
 * OnPropertyChanged override pushes selections back, with ExclusiveRefreshLock.LockExecute
 * wrapping each direction of the unit and interface selections. Telegram editing loads a structure
 * for the selected telegram type and wraps its slots in TelegramDataSlotViewModel items. Slot
 * edits go back through the service, which may answer with TelegramStructureChanged. While the
 * page is active and the connection status equals 1, a 100 ms DispatcherTimer asks the service to
 * refresh the Profibus data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Threading;
using Item.Ralvitia.ObjectService;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Parameters.Interop;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;
using LanriRen.AFW.Wpf.Internal;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Interop
{
	public class Profibus : FunctionalPage
	{
		#region Constants

		/// <summary>
		/// Bits 16 to 19 of the Profinet interface parameter carry the interface choice, and the
		/// other bits of that value are kept when the choice changes. For example, 0x12345 &amp;
		/// 0xF0000 gives 0x10000.
		/// </summary>
		private const int PROFINET_INTERFACE_MASK = 0xF0000;
		
		#endregion Constants
		
		#region Fields

		/// <summary>
		/// Both commands are looked up once from resources into static fields, so all instances
		/// share them. Each instance registers its own handlers for them in the constructor.
		/// </summary>
		private static readonly ICommand ApplyProfinetSettingsCommand = GetResource<ICommand>("ApplyProfinetSettingsCommand");
		private static readonly ICommand SubscribeToTelegramUpdatesCommand = GetResource<ICommand>("SubscribeToTelegramUpdatesCommand");

		/// <summary>
		/// Holds only the masked interface bits, such as 0 or 1 &lt;&lt; 16 as offered by
		/// ProfinetInterfaces.
		/// </summary>
		private int _selectedProfinetInterface;

		private int _controlWord;
		/// <summary>
		/// Text shown for the package length, rebuilt from the translated format whenever the
		/// telegram structure or the culture changes.
		/// </summary>
		private string _TotalPNUPackageLength;
		private int _statusWord;
		private ComboBoxUnitEntry _selectedPositionUnit;
		private ComboBoxUnitEntry _selectedSpeedUnit;
		private ComboBoxUnitEntry _selectedAccelerationUnit;
		private ComboBoxUnitEntry _selectedFeedConstantUnit;
		private string _FeedConstantCalculated;
		/// <summary>
		/// Cached quotient of FeedConstantNumerator over FeedConstantDivisor. SetNewFeedConstant
		/// writes the typed value here before the service call, and CalculateCurrentFeedConstant
		/// later replaces it with the value the model holds.
		/// </summary>
		private double _FeedConstant;
		/// <summary>
		/// True when the last feed-constant write returned a non-zero LogErrorCodes state.
		/// </summary>
		private bool _WriteWarning;

		private bool _hasProfibus;
		private bool _hasProfinet;

		private string _profinetName;

		/// <summary>
		/// Starts as -1 cast to the enum. Until SelectedTelegram is set, TelegramStructureChanged
		/// compares incoming telegram types against this value.
		/// </summary>
		private ProfiBusTelegramType _selectedTelegram = (ProfiBusTelegramType)(-1);
		private bool _IsSubscribedToTelegram;
		private Telegram _readTelegram;
		private Telegram _sendTelegram;

		private IList<TelegramDataSlotViewModel> _telegramDataSlots;
		/// <summary>
		/// Refers to either WritablePNU or ReadWritePNU, depending on the telegram type last
		/// loaded, and stays null until a structure is loaded.
		/// </summary>
		private IDictionary<long, string> _possiblePNU;
		private IEnumerable<ControlWordItem> _controlWordItems;
		private IEnumerable<ControlWordItem> _statusWordItems;
		
		private readonly IServiceInterface _service;
		/// <summary>
		/// Created in the constructor with a 100 ms interval but not started there;
		/// UpdateRefreshTimerState switches it through IsEnabled.
		/// </summary>
		private readonly DispatcherTimer _refreshTimer;
		/// <summary>
		/// UTC time of the last tick that passed HasProfinet to RefreshProfibus. Its default
		/// DateTime value makes the first tick take that path.
		/// </summary>
		private DateTime LastProfinetUpdate;
		/// <summary>
		/// Set while SetNewFeedConstant waits for the service, so numerator or divisor changes
		/// raised in that time do not recompute FeedConstant.
		/// </summary>
		private bool InternalUpdate;

		#endregion Fields
		
		#region Properties

		public IEnumerable<ComboBoxEntry<int>> ProfinetInterfaces { get; private set; }
		public IEnumerable<ComboBoxUnitEntry> PositionUnits { get; private set; }
		public IEnumerable<ComboBoxUnitEntry> SpeedUnits { get; private set; }
		public IEnumerable<ComboBoxUnitEntry> AccelerationUnits { get; private set; }
		public IEnumerable<ComboBoxUnitEntry> FeedConstantUnits { get; private set; }
		public IDictionary<ProfiBusTelegramType, string> PossibleTelegrams { get; private set; }
		/// <summary>
		/// Each key is PNU * 100000 + sub-index, the same encoding that
		/// TelegramDataSlotViewModel.PNUSUBINDEX reads and writes.
		/// </summary>
		public IDictionary<long, string> ReadWritePNU { get; private set; }
		/// <summary>
		/// ReadWritePNU without its read-only entries; offered for telegram types Telegram1 to
		/// Telegram3.
		/// </summary>
		public IDictionary<long, string> WritablePNU { get; private set; }

		public IDictionary<long, string> PossiblePNU
		{
			get { return _possiblePNU; }
			private set
			{
				_possiblePNU = value;
				OnPropertyChanged(() => PossiblePNU);
			}
		}

		/// <summary>
		/// Setting this raises the notification that OnPropertyChanged turns into a write of the
		/// staged Profinet interface value.
		/// </summary>
		public int SelectedProfinetInterface
		{
			get { return _selectedProfinetInterface; }
			set
			{
				_selectedProfinetInterface = value;
				OnPropertyChanged(() => SelectedProfinetInterface);
			}
		}

		public int ControlWord
		{
			get { return _controlWord; }
			private set
			{
				_controlWord = value;
				OnPropertyChanged(() => ControlWord);
			}
		}
		
		public string TotalPNUPackageLength
		{
			get { return _TotalPNUPackageLength; }
			private set
			{
				_TotalPNUPackageLength = value;
				OnPropertyChanged(() => TotalPNUPackageLength);
			}
		}
		
		public int StatusWord
		{
			get { return _statusWord; }
			private set
			{
				_statusWord = value;
				OnPropertyChanged(() => StatusWord);
			}
		}
		
		public ComboBoxUnitEntry SelectedPositionUnit
		{
			get { return _selectedPositionUnit; }
			set
			{
				_selectedPositionUnit = value;
				OnPropertyChanged(() => SelectedPositionUnit);
			}
		}
		
		public ComboBoxUnitEntry SelectedSpeedUnit
		{
			get { return _selectedSpeedUnit; }
			set
			{
				_selectedSpeedUnit = value;
				OnPropertyChanged(() => SelectedSpeedUnit);
			}
		}
		
		public ComboBoxUnitEntry SelectedAccelerationUnit
		{
			get { return _selectedAccelerationUnit; }
			set
			{
				_selectedAccelerationUnit = value;
				OnPropertyChanged(() => SelectedAccelerationUnit);
			}
		}
		
		public ComboBoxUnitEntry SelectedFeedConstantUnit
		{
			get { return _selectedFeedConstantUnit; }
			set
			{
				_selectedFeedConstantUnit = value;
				OnPropertyChanged(() => SelectedFeedConstantUnit);
			}
		}

		public string FeedConstantCalculated
		{
			get { return _FeedConstantCalculated; }
			private set
			{
				_FeedConstantCalculated = value;
				OnPropertyChanged(() => FeedConstantCalculated);
			}
		}

		/// <summary>
		/// The setter raises no notification itself. SetNewFeedConstant raises it through
		/// CalculateCurrentFeedConstant after the service call finishes, and only when the value
		/// differs.
		/// </summary>
		public double FeedConstant
		{
			get { return _FeedConstant; }
			set { SetNewFeedConstant(value); }
		}

		public bool WriteWarning
		{
			get { return _WriteWarning; }
			private set
			{
				_WriteWarning = value;
				OnPropertyChanged(() => WriteWarning);
			}
		}

		public bool HasProfibus
		{
			get { return _hasProfibus; }
			private set
			{
				_hasProfibus = value;
				OnPropertyChanged(() => HasProfibus);
			}
		}
		
		public bool HasProfinet
		{
			get { return _hasProfinet; }
			private set
			{
				_hasProfinet = value;
				OnPropertyChanged(() => HasProfinet);
			}
		}
		
		/// <summary>
		/// Reads return the copy cached by ProfinetNamePropertyChanged. Writes are validated in
		/// SetProfinetName and reach the cache only after the model reports its new Value.
		/// </summary>
		public string ProfinetName
		{
			get { return _profinetName; }
			set { SetProfinetName(value); }
		}

		public bool IsSubscribedToTelegram
		{
			get { return _IsSubscribedToTelegram; }
			private set
			{
				_IsSubscribedToTelegram = value;
				OnPropertyChanged(() => IsSubscribedToTelegram);
			}
		}
		
		public Telegram ReadTelegram
		{
			get { return _readTelegram; }
			private set
			{
				_readTelegram = value;
				OnPropertyChanged(() => ReadTelegram);
			}
		}
		
		public Telegram SendTelegram
		{
			get { return _sendTelegram; }
			private set
			{
				_sendTelegram = value;
				OnPropertyChanged(() => SendTelegram);
			}
		}

		/// <summary>
		/// Setting this starts an asynchronous fetch of the telegram structure in
		/// OnPropertyChanged.
		/// </summary>
		public ProfiBusTelegramType SelectedTelegram
		{
			get { return _selectedTelegram; }
			set
			{
				_selectedTelegram = value;
				OnPropertyChanged(() => SelectedTelegram);
			}
		}

		public IList<TelegramDataSlotViewModel> TelegramDataSlots
		{
			get { return _telegramDataSlots; }
			private set
			{
				_telegramDataSlots = value;
				OnPropertyChanged(() => TelegramDataSlots);
			}
		}
		
		public IEnumerable<ControlWordItem> ControlWordItems
		{
			get { return _controlWordItems; }
			private set
			{
				_controlWordItems = value;
				OnPropertyChanged(() => ControlWordItems);
			}
		}
		
		public IEnumerable<ControlWordItem> StatusWordItems
		{
			get { return _statusWordItems; }
			private set
			{
				_statusWordItems = value;
				OnPropertyChanged(() => StatusWordItems);
			}
		}

		/// <summary>
		/// Hides the base Model with the concrete Profibus model type. The cast relies on the base
		/// having been given service.GetProfibus() in the constructor.
		/// </summary>
		public new item.FenriVo.Models.Parameters.Interop.Profibus Model
		{
			get { return (item.FenriVo.Models.Parameters.Interop.Profibus)base.Model; }
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// _service must be assigned before the entry builders run, because
		/// CreateProfibusTelegramEditorEntries queries it for the possible PNUs. The control and
		/// status word lists are not built here; they appear once OperationModePropertyChanged sees
		/// a mode flag. The model handlers are attached after the unit lists exist, because those
		/// handlers search the lists.
		/// </summary>
		public Profibus(IServiceInterface service)
			: base(service.GetProfibus())
		{
			Title = new TranslatedString("Title_Profibus");
			HelpResource = "InterOpProfiBusHelp";
			
			_service = service;
			CreateProfibusTelegramEditorEntries();
			CreateProfinetInterfaceEntries();
			CreatePositionUnitEntries();
			CreateSpeedUnitEntries();
			CreateAccelerationUnitEntries();
			CreateFeedConstantUnitEntries();
			
			_service.TelegramUpdated += TelegramUpdated;
			_service.TelegramStructureChanged += TelegramStructureChanged;

			// Apply is enabled only while CanApplyProfinetSettings finds a staged interface or
			// port value that differs from the applied one.
			CommandHandler.Register(
				ApplyProfinetSettingsCommand,
				CanApplyProfinetSettings,
				ApplyProfinetSettings);
			
			CommandHandler.Register(
				SubscribeToTelegramUpdatesCommand,
				SubscribeToTelegramUpdates);

			_refreshTimer = new DispatcherTimer();
			_refreshTimer.Tick += RefreshTimerElapsed;
			_refreshTimer.Interval = TimeSpan.FromMilliseconds(100);
			
			Model.ConnectionStatus.PropertyChanged += ConnectionStatusPropertyChanged;
			Model.OperationMode.PropertyChanged += OperationModePropertyChanged;
			Model.TechModule.PropertyChanged += TechModulePropertyChanged;
			Model.ProfinetName.PropertyChanged += ProfinetNamePropertyChanged;
			Model.ProfinetInterface.PropertyChanged += ProfinetInterfacePropertyChanged;
			Model.ProfibusControlWord.PropertyChanged += ProfibusControlWordPropertyChanged;
			Model.ProfibusStatusWord.PropertyChanged += ProfibusStatusWordPropertyChanged;
			
			Model.PositionBaseUnit.PropertyChanged += PositionPropertyChanged;
			Model.PositionUnitScale.PropertyChanged += PositionPropertyChanged;
			Model.SpeedBaseUnit.PropertyChanged += SpeedPropertyChanged;
			Model.SpeedUnitScale.PropertyChanged += SpeedPropertyChanged;
			Model.AccelerationBaseUnit.PropertyChanged += AccelerationPropertyChanged;
			Model.AccelerationUnitScale.PropertyChanged += AccelerationPropertyChanged;
			Model.FeedConstantBaseUnit.PropertyChanged += FeedConstantPropertyChanged;
			Model.FeedConstantUnitScale.PropertyChanged += FeedConstantPropertyChanged;
			Model.FeedConstantNumerator.PropertyChanged += FeedConstantFactor_PropertyChanged;
			Model.FeedConstantDivisor.PropertyChanged += FeedConstantFactor_PropertyChanged;

			TranslationEngine.Engine.CultureChanged += Engine_CultureChanged;
		}
		#endregion Constructors

		#region Methods

		/// <summary>
		/// Recomputes the package-length text with the same sum as SetTelegramStructure, so the
		/// translated format follows the new culture. With no slots loaded, the text shows 1.
		/// </summary>
		void Engine_CultureChanged(object sender, EventArgs e)
		{
			uint packageLength = 1;
			if (TelegramDataSlots != null)
			{
				foreach (TelegramDataSlotViewModel slot in TelegramDataSlots)
				{
					if (slot.PNU != ProfiBusPNU.UsePZD)
						packageLength += slot.Model.Length;
				}
			}
			
			TotalPNUPackageLength = string.Format(TranslationEngine.Engine.TranslateString("Text_PackageLength"), packageLength);
		}

		/// <summary>
		/// Builds the telegram choices from every enum value, each labelled with its name. The PNU
		/// lookups come from the service, and each PNU gets a key of PNU * 100000 + sub-index plus
		/// a label with the PNU right-aligned to four characters. For example, PNU 12 with
		/// sub-index 3 gives key 1200003 and label "  12.3" followed by the display name.
		/// </summary>
		private void CreateProfibusTelegramEditorEntries()
		{
			PossibleTelegrams = new Dictionary<ProfiBusTelegramType, string>();
			foreach (ProfiBusTelegramType type in Enum.GetValues(typeof(ProfiBusTelegramType)))
				PossibleTelegrams.Add(type, type.ToString());
			
			ReadWritePNU = new Dictionary<long, string>();
			WritablePNU = new Dictionary<long, string>();
			foreach (PNUDescription description in _service.GetPossiblePNUs())
			{
				long id = (int)description.PNU * 100000L + description.SubIndex;
				string pnu = ((int)description.PNU).ToString().PadLeft(4, ' ');
				string pnuSubindex = string.Format("{0}.{1} {2}", pnu, description.SubIndex, description.DisplayName);
				ReadWritePNU.Add(id, pnuSubindex);
				// Read-only PNUs go only into ReadWritePNU. A duplicate key from the service would
				// make Dictionary.Add throw.
				if (!description.IsReadOnly)
					WritablePNU.Add(id, pnuSubindex);
			}
		}

		/// <summary>
		/// Equal values are skipped. Otherwise it stores the new value and sets InternalUpdate so
		/// factor-change events during the write are ignored, then waits for the service and sets
		/// WriteWarning on a non-zero state. It then clears the flag and rereads numerator and
		/// divisor, so FeedConstant ends up showing what the model holds rather than the typed
		/// value.
		/// </summary>
		private async void SetNewFeedConstant(double value)
		{
			if (_FeedConstant != value)
			{
				_FeedConstant = value;
				InternalUpdate = true;
				LogErrorCodes state = await _service.SetProfibusFeedConstant(value);
				WriteWarning = (uint)state != 0;
				InternalUpdate = false;
				CalculateCurrentFeedConstant();
			}
		}

		/// <summary>
		/// Divides in double: numerator 10 and divisor 4 give 2.5. A zero divisor yields infinity
		/// or NaN rather than an exception.
		/// </summary>
		private void CalculateCurrentFeedConstant()
		{
			double value = (double)Model.FeedConstantNumerator.Value/ (double)Model.FeedConstantDivisor.Value;
			_FeedConstant = value;
			OnPropertyChanged(() => FeedConstant);
		}
		
		/// <summary>
		/// Ignored while SetNewFeedConstant is writing; at other times, a change to either factor
		/// recomputes the quotient.
		/// </summary>
		private void FeedConstantFactor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!InternalUpdate)
			{
				CalculateCurrentFeedConstant();
			}
		}
		
		#region Dispose

		/// <summary>
		/// Removes the handlers for the tech module, Profinet interface, control and status words
		/// and the unit parameters before the base class disposes.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				Model.TechModule.PropertyChanged -= TechModulePropertyChanged;
				Model.ProfinetInterface.PropertyChanged -= ProfinetInterfacePropertyChanged;
				Model.ProfibusControlWord.PropertyChanged -= ProfibusControlWordPropertyChanged;
				Model.ProfibusStatusWord.PropertyChanged -= ProfibusStatusWordPropertyChanged;
				
				Model.PositionBaseUnit.PropertyChanged -= PositionPropertyChanged;
				Model.PositionUnitScale.PropertyChanged -= PositionPropertyChanged;
				Model.SpeedBaseUnit.PropertyChanged -= SpeedPropertyChanged;
				Model.SpeedUnitScale.PropertyChanged -= SpeedPropertyChanged;
				Model.AccelerationBaseUnit.PropertyChanged -= AccelerationPropertyChanged;
				Model.AccelerationUnitScale.PropertyChanged -= AccelerationPropertyChanged;
				Model.FeedConstantBaseUnit.PropertyChanged -= FeedConstantPropertyChanged;
				Model.FeedConstantUnitScale.PropertyChanged -= FeedConstantPropertyChanged;
			}

			base.Dispose(isDisposing);
		}

		#endregion Dispose

		/// <summary>
		/// Offers two interface values that both fit inside PROFINET_INTERFACE_MASK: 0 and 1
		/// &lt;&lt; 0x10, which is 0x10000.
		/// </summary>
		private void CreateProfinetInterfaceEntries()
		{
			ProfinetInterfaces = new List<ComboBoxEntry<int>>
			{
				new ComboBoxEntry<int>(new TranslatedString("ComboBox_Interface_OnBoard"), 0),
				new ComboBoxEntry<int>(new TranslatedString("ComboBox_Interface_Profinet"), 1 << 0x10)
			};
		}
		
		/// <summary>
		/// Each word-entry builder replaces both lists with 16 items, one per bit index from 0 to
		/// 15. Items marked IsInverted read as active when their bit is clear. Items built from a
		/// plain string leave Name null and carry Text instead.
		/// </summary>
		private void CreateTorqueRegulationControlWordEntries()
		{
			ControlWordItems = new List<ControlWordItem>
			{
				new ControlWordItem(0, new TranslatedString("Label_Control_Off")) { IsInverted = true },
				new ControlWordItem(1, new TranslatedString("Label_Control_CoastStop")) { IsInverted = true },
				new ControlWordItem(2, new TranslatedString("Label_Control_QuickStop")) { IsInverted = true },
				new ControlWordItem(3, new TranslatedString("Label_Control_EnableOperation")),

				new ControlWordItem(4, "Bit 4"),
				new ControlWordItem(5, "Bit 5"),
				new ControlWordItem(6, "Bit 6"),

				new ControlWordItem(7, new TranslatedString("Label_Control_ClearErrors")),
				new ControlWordItem(8, "Bit 8"),
				new ControlWordItem(9, "Bit 9"),

				new ControlWordItem(10, new TranslatedString("Label_Control_SPSControl")),
				new ControlWordItem(11, "Bit 11"),
				new ControlWordItem(12, "Bit 12"),
				new ControlWordItem(13, "Bit 13"),

				new ControlWordItem(14, new TranslatedString("Label_Control_DeviceSpecific")),
				new ControlWordItem(15, new TranslatedString("Label_Control_DeviceSpecific"))
			};

			StatusWordItems = new List<ControlWordItem>
			{
				new ControlWordItem(0, new TranslatedString("Label_Status_ReadyToSwitchOn")),
				new ControlWordItem(1, new TranslatedString("Label_Status_ReadyToOperate")),
				new ControlWordItem(2, new TranslatedString("Label_Status_OperationEnabled")),
				new ControlWordItem(3, new TranslatedString("Label_Status_FaultPresent")) { IsError = true },
				new ControlWordItem(4, new TranslatedString("Label_Status_Off2")) { IsInverted = true },
				new ControlWordItem(5, new TranslatedString("Label_Status_Off3")) { IsInverted = true },
				new ControlWordItem(6, new TranslatedString("Label_Status_SwitchingOnInhibited")),
				new ControlWordItem(7, new TranslatedString("Label_Status_WarningPresent")) { IsWarning = true },

				new ControlWordItem(8, "Bit 8"),
				new ControlWordItem(9, new TranslatedString("Label_Status_ControlledBySPS")),
				new ControlWordItem(10, "Bit 10"),
				new ControlWordItem(11, "Bit 11"),
				new ControlWordItem(12, "Bit 12"),
				new ControlWordItem(13, "Bit 13"),

				new ControlWordItem(14, new TranslatedString("Label_Status_DeviceSpecific")),
				new ControlWordItem(15, new TranslatedString("Label_Status_DeviceSpecific"))
			};
		}
		
		/// <summary>
		/// Same first four control bits as the other modes, with ramp and setpoint labels on
		/// control bits 4 to 6 and speed-related labels on status bits 8 and 10.
		/// </summary>
		private void CreateSpeedRegulationControlWordEntries()
		{
			ControlWordItems = new List<ControlWordItem>
			{
				new ControlWordItem(0, new TranslatedString("Label_Control_Off")) { IsInverted = true },
				new ControlWordItem(1, new TranslatedString("Label_Control_CoastStop")) { IsInverted = true },
				new ControlWordItem(2, new TranslatedString("Label_Control_QuickStop")) { IsInverted = true },
				new ControlWordItem(3, new TranslatedString("Label_Control_EnableOperation")),

				new ControlWordItem(4, new TranslatedString("Label_Control_ActivateRampGenerator")),
				new ControlWordItem(5, new TranslatedString("Label_Control_ContinueRampGenerator")),
				new ControlWordItem(6, new TranslatedString("Label_Control_UnlockSetpoint")),
				new ControlWordItem(7, new TranslatedString("Label_Control_ClearErrors")),

				new ControlWordItem(8, new TranslatedString("Label_Control_Inching1")),
				new ControlWordItem(9, new TranslatedString("Label_Control_Inching2")),
				new ControlWordItem(10, new TranslatedString("Label_Control_SPSControl")),
				new ControlWordItem(11, new TranslatedString("Label_Control_DeviceSpecific")),
				new ControlWordItem(12, new TranslatedString("Label_Control_DeviceSpecific")),
				new ControlWordItem(13, new TranslatedString("Label_Control_DeviceSpecific")),
				new ControlWordItem(14, new TranslatedString("Label_Control_DeviceSpecific")),
				new ControlWordItem(15, new TranslatedString("Label_Control_DeviceSpecific"))
			};

			StatusWordItems = new List<ControlWordItem>
			{
				new ControlWordItem(0, new TranslatedString("Label_Status_ReadyToSwitchOn")),
				new ControlWordItem(1, new TranslatedString("Label_Status_ReadyToOperate")),
				new ControlWordItem(2, new TranslatedString("Label_Status_OperationEnabled")),
				
				new ControlWordItem(3, new TranslatedString("Label_Status_FaultPresent")) { IsError = true },
				new ControlWordItem(4, new TranslatedString("Label_Status_Off2")) { IsInverted = true },
				new ControlWordItem(5, new TranslatedString("Label_Status_Off3")) { IsInverted = true },
				new ControlWordItem(6, new TranslatedString("Label_Status_SwitchingOnInhibited")),
				new ControlWordItem(7, new TranslatedString("Label_Status_WarningPresent")) { IsWarning = true },

				new ControlWordItem(8, new TranslatedString("Label_Status_SpeedErrorWithinThreshold")),
				new ControlWordItem(9, new TranslatedString("Label_Status_ControlledBySPS")),
				new ControlWordItem(10, new TranslatedString("Label_Status_SpeedReached")),

				new ControlWordItem(11, new TranslatedString("Label_Status_DeviceSpecific")),
				new ControlWordItem(12, new TranslatedString("Label_Status_DeviceSpecific")),
				new ControlWordItem(13, new TranslatedString("Label_Status_DeviceSpecific")),
				new ControlWordItem(14, new TranslatedString("Label_Status_DeviceSpecific")),
				new ControlWordItem(15, new TranslatedString("Label_Status_DeviceSpecific"))
			};
		}
		
		/// <summary>
		/// Besides bits 0 to 2, control bits 4, 5 and 12 are inverted here, so a cleared bit reads
		/// as active.
		/// </summary>
		private void CreatePositioningControlWordEntries()
		{
			ControlWordItems = new List<ControlWordItem>
			{
				new ControlWordItem(0, new TranslatedString("Label_Control_Off")) { IsInverted = true },
				new ControlWordItem(1, new TranslatedString("Label_Control_CoastStop")) { IsInverted = true },
				new ControlWordItem(2, new TranslatedString("Label_Control_QuickStop")) { IsInverted = true },
				new ControlWordItem(3, new TranslatedString("Label_Control_EnableOperation")),

				new ControlWordItem(4, new TranslatedString("Label_Control_CancelOrder")) { IsInverted = true },
				new ControlWordItem(5, new TranslatedString("Label_Control_IntermediateStop")) { IsInverted = true },
				new ControlWordItem(6, new TranslatedString("Label_Control_ActivateDriveOrder")),
				new ControlWordItem(7, new TranslatedString("Label_Control_ClearErrors")),

				new ControlWordItem(8, new TranslatedString("Label_Control_Inching1")),
				new ControlWordItem(9, new TranslatedString("Label_Control_Inching2")),
				new ControlWordItem(10, new TranslatedString("Label_Control_SPSControl")),
				new ControlWordItem(11, new TranslatedString("Label_Control_StartReferenceDrive")),
				new ControlWordItem(12, new TranslatedString("Label_Control_AbsolutePositioning")) { IsInverted = true },
				new ControlWordItem(13, new TranslatedString("Label_Control_CancelPositioning")),
				new ControlWordItem(14, new TranslatedString("Label_Control_DeviceSpecific")),
				new ControlWordItem(15, new TranslatedString("Label_Control_DeviceSpecific"))
			};

			StatusWordItems = new List<ControlWordItem>
			{
				new ControlWordItem(0, new TranslatedString("Label_Status_ReadyToSwitchOn")),
				new ControlWordItem(1, new TranslatedString("Label_Status_ReadyToOperate")),
				new ControlWordItem(2, new TranslatedString("Label_Status_OperationEnabled")),
				
				new ControlWordItem(3, new TranslatedString("Label_Status_FaultPresent")) { IsError = true },
				new ControlWordItem(4, new TranslatedString("Label_Status_Off2")) { IsInverted = true },
				new ControlWordItem(5, new TranslatedString("Label_Status_Off3")) { IsInverted = true },
				new ControlWordItem(6, new TranslatedString("Label_Status_SwitchingOnInhibited")),
				new ControlWordItem(7, new TranslatedString("Label_Status_WarningPresent")) { IsWarning = true },

				new ControlWordItem(8, new TranslatedString("Label_Status_ContouringErrorWithinThreshold")),
				new ControlWordItem(9, new TranslatedString("Label_Status_ControlledBySPS")),
				new ControlWordItem(10, new TranslatedString("Label_Status_TargetReached")),
				new ControlWordItem(11, new TranslatedString("Label_Status_ReferencePositionValid")),
				new ControlWordItem(12, new TranslatedString("Label_Status_TraversingTaskAcknowledge")),
				new ControlWordItem(13, new TranslatedString("Label_Status_DriveStopped")),

				new ControlWordItem(14, new TranslatedString("Label_Status_DeviceSpecific")),
				new ControlWordItem(15, new TranslatedString("Label_Status_DeviceSpecific"))
			};
		}
		
		/// <summary>
		/// The second argument numbers the entries from 0, and unit and scale are the codes written
		/// to PositionBaseUnit and PositionUnitScale. Each (unit, scale) pair occurs once in the
		/// list, which lets PositionPropertyChanged map model values back to a single entry.
		/// </summary>
		private void CreatePositionUnitEntries()
		{
			PositionUnits = new List<ComboBoxUnitEntry>
			{
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Increments"), 0, unit: 252, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Degrees"), 1, unit: 12, scale: 80),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Radians"), 2, unit: 12, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Revolutions"), 3, unit: 253, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_MilliRevolutions"), 4, unit: 253, scale: -3),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Meters"), 5, unit: 1, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Millimeters"), 6, unit: 1, scale: -3),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Position_Micrometers"), 7, unit: 1, scale: -6)
			};
		}

		/// <summary>
		/// Matched against SpeedBaseUnit and SpeedUnitScale; every (unit, scale) pair occurs once.
		/// </summary>
		private void CreateSpeedUnitEntries()
		{
			SpeedUnits = new List<ComboBoxUnitEntry>
			{
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_DegreesPerSecond"), 0, unit: 34, scale: 80),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_RadiansPerSecond"), 1, unit: 34, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_RevolutionsPerSecond"), 2, unit: 11, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_RevolutionsPerMinute"), 3, unit: 11, scale: 67),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_MetersPerSecond"), 4, unit: 13, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_MillimetersPerSecond"), 5, unit: 13, scale: -3),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_MicrometersPerSecond"), 6, unit: 13, scale: -6),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_IncrementsPerSecond"), 7, unit: 251, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Speed_IncrementsPerMinute"), 8, unit: 251, scale: 67)
			};
		}
		
		/// <summary>
		/// Matched against AccelerationBaseUnit and AccelerationUnitScale; every (unit, scale) pair
		/// occurs once.
		/// </summary>
		private void CreateAccelerationUnitEntries()
		{
			AccelerationUnits = new List<ComboBoxUnitEntry>
			{
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_DegreesPerSecond"), 0, unit: 250, scale: 80),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_RadiansPerSecond"), 1, unit: 250, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_RevolutionsPerSecond"), 2, unit: 249, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_RevolutionsPerMinute"), 3, unit: 249, scale: 67),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_MetersPerSecond"), 4, unit: 31, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_MillimetersPerSecond"), 5, unit: 31, scale: -3),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_MicrometersPerSecond"), 6, unit: 31, scale: -6),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_IncrementsPerSecond"), 7, unit: 248, scale: 0),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_Acceleration_IncrementsPerMinute"), 8, unit: 248, scale: 67)
			};
		}

		/// <summary>
		/// The last entry writes unit 0 and scale 0 to the model.
		/// </summary>
		private void CreateFeedConstantUnitEntries()
		{
			FeedConstantUnits = new List<ComboBoxUnitEntry>
			{
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_FeedConstant_MillimetersPerRevolution"), 0, unit: 35, scale: -3),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_FeedConstant_MicrometersPerRevolution"), 1, unit: 35, scale: -6),
				new ComboBoxUnitEntry(new TranslatedString("ComboBox_FeedConstant_None"), 2, unit: 0, scale: 0)
			};
		}

		/// <summary>
		/// Runs when either the base unit or the scale reports a new Value, and picks the entry
		/// that matches both codes. If none matches, for example unit 12 with scale -3, the
		/// selection becomes null, and the null check in OnPropertyChanged keeps that from being
		/// written back.
		/// </summary>
		private void PositionPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("Value"))
			{
				ExclusiveRefreshLock.LockExecute(SelectedPositionUnit, () =>
				{
					int unit = Model.PositionBaseUnit.Value;
					int scale = Model.PositionUnitScale.Value;
					SelectedPositionUnit = PositionUnits.FirstOrDefault(x => x.Unit == unit && x.Scale == scale);
				});
			}
		}

		/// <summary>
		/// Same mapping as PositionPropertyChanged for speed; a pair that is not in SpeedUnits
		/// clears the selection.
		/// </summary>
		private void SpeedPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("Value"))
			{
				ExclusiveRefreshLock.LockExecute(SelectedSpeedUnit, () =>
				{
					int unit = Model.SpeedBaseUnit.Value;
					int scale = Model.SpeedUnitScale.Value;
					SelectedSpeedUnit = SpeedUnits.FirstOrDefault(x => x.Unit == unit && x.Scale == scale);
				});
			}
		}

		/// <summary>
		/// Same mapping for acceleration; a pair that is not in AccelerationUnits clears the
		/// selection.
		/// </summary>
		private void AccelerationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("Value"))
			{
				ExclusiveRefreshLock.LockExecute(SelectedAccelerationUnit, () =>
				{
					int unit = Model.AccelerationBaseUnit.Value;
					int scale = Model.AccelerationUnitScale.Value;
					SelectedAccelerationUnit = AccelerationUnits.FirstOrDefault(x => x.Unit == unit && x.Scale == scale);
				});
			}
		}

		/// <summary>
		/// Same mapping for the feed-constant unit; a pair that is not in FeedConstantUnits clears
		/// the selection.
		/// </summary>
		private void FeedConstantPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("Value"))
			{
				ExclusiveRefreshLock.LockExecute(SelectedFeedConstantUnit, () =>
				{
					int unit = Model.FeedConstantBaseUnit.Value;
					int scale = Model.FeedConstantUnitScale.Value;
					SelectedFeedConstantUnit = FeedConstantUnits.FirstOrDefault(x => x.Unit == unit && x.Scale == scale);
				});
			}
		}
		
		/// <summary>
		/// Compares the staged VolatileValue with the applied Value, for both the interface and the
		/// port.
		/// </summary>
		private bool CanApplyProfinetSettings()
		{
			return Model.ProfinetInterface.VolatileValue != Model.ProfinetInterface.Value ||
				   Model.ProfinetPort.VolatileValue != Model.ProfinetPort.Value;
		}
		
		/// <summary>
		/// Both staged values are applied before SaveAndResetController is called.
		/// </summary>
		private void ApplyProfinetSettings()
		{
			Model.ProfinetInterface.ApplyVolatileValue();
			Model.ProfinetPort.ApplyVolatileValue();
			_service.SaveAndResetController();
		}
		
		/// <summary>
		/// The pattern needs a lowercase letter first, then up to 62 more lowercase letters, digits
		/// or hyphens, then at most three dot-separated labels of up to 63 such characters.
		/// "drive-1.line2" passes, while "Drive" and "1drive" fail. On failure the message box is
		/// shown and the exception leaves the model unchanged.
		/// </summary>
		private void SetProfinetName(string name)
		{
			// https://en.wikipedia.org/wiki/Fully_qualified_domain_name
			if (name == null || !Regex.IsMatch(name, @"^[a-z]([a-z0-9\-]{0,62})?(\.[a-z0-9\-]{0,63}){0,3}$"))
			{
				Message.Show("Error_InvalidProfinetName", "Title_InvalidProfinetName", MessageButton.OK);
				throw new ArgumentException("Invalid device name.");
			}

			Model.ProfinetName.Value = name;
		}

		/// <summary>
		/// Handles page activation and selection changes before the base raises the notification.
		/// For SelectedTelegram, the base call runs only after the awaited structure fetch; the
		/// other branches finish synchronously.
		/// </summary>
		protected override async void OnPropertyChanged(PropertyName property)
		{
			if (property.Equals(() => IsActive))
			{
				// Activation switches both the refresh timer and the service's telegram
				// subscription.
				UpdateRefreshTimerState();
				
				if (IsActive)
				{
					_service.SubscribeTelegram();
					
				}
				else
				{
					_service.UnsubscribeTelegram();
				}
			}
			else if (property.Equals(() => SelectedProfinetInterface))
			{
				// Clears the interface bits of the staged value and sets the new choice, so staged
				// 0x02345 with Profinet selected becomes 0x12345. Only the staged value changes
				// here; ApplyProfinetSettings commits it.
				ExclusiveRefreshLock.LockExecute(Model.ProfinetInterface, () =>
				{
					int result = Model.ProfinetInterface.VolatileValue;
					result &= ~PROFINET_INTERFACE_MASK;
					result |= SelectedProfinetInterface;
					Model.ProfinetInterface.VolatileValue = result;
				
					// Choosing the Profinet interface shows an information message.
					if (SelectedProfinetInterface == (1 << 0x10))
						Message.Show("Warning_ProfinetEthernetDisabled", "Title_Information", MessageButton.OK);
				});
			}
			else if (property.Equals(() => SelectedPositionUnit) && SelectedPositionUnit != null)
			{
				// Writes both codes of the chosen entry; the condition above skips a null
				// selection.
				ExclusiveRefreshLock.LockExecute(SelectedPositionUnit, () =>
				{
					Model.PositionBaseUnit.Value = (int)SelectedPositionUnit.Unit;
					Model.PositionUnitScale.Value = (int)SelectedPositionUnit.Scale;
				});
			}
			else if (property.Equals(() => SelectedSpeedUnit) && SelectedSpeedUnit != null)
			{
				ExclusiveRefreshLock.LockExecute(SelectedSpeedUnit, () =>
				{
					Model.SpeedBaseUnit.Value = (int)SelectedSpeedUnit.Unit;
					Model.SpeedUnitScale.Value = (int)SelectedSpeedUnit.Scale;
				});
			}
			else if (property.Equals(() => SelectedAccelerationUnit) && SelectedAccelerationUnit != null)
			{
				ExclusiveRefreshLock.LockExecute(SelectedAccelerationUnit, () =>
				{
					Model.AccelerationBaseUnit.Value = (int)SelectedAccelerationUnit.Unit;
					Model.AccelerationUnitScale.Value = (int)SelectedAccelerationUnit.Scale;
				});
			}
			else if (property.Equals(() => SelectedFeedConstantUnit) && SelectedFeedConstantUnit != null)
			{
				ExclusiveRefreshLock.LockExecute(SelectedFeedConstantUnit, () =>
				{
					Model.FeedConstantBaseUnit.Value = (int)SelectedFeedConstantUnit.Unit;
					Model.FeedConstantUnitScale.Value = (int)SelectedFeedConstantUnit.Scale;
				});
			}
			else if (property.Equals(() => SelectedTelegram))
			{
				// Fetches the structure for the new type, and SetTelegramStructure then rebuilds
				// the slot list.
				SetTelegramStructure(await _service.GetTelegramStructure(SelectedTelegram));
			}

			base.OnPropertyChanged(property);
		}

		/// <summary>
		/// Toggles the manual subscription and keeps IsSubscribedToTelegram in step with the call
		/// just made.
		/// </summary>
		private void SubscribeToTelegramUpdates()
		{
			if (IsSubscribedToTelegram)
			{
				_service.UnsubscribeTelegram();
				IsSubscribedToTelegram = false;
			}
			else
			{
				_service.SubscribeTelegram();
				IsSubscribedToTelegram = true;
			}
		}

		/// <summary>
		/// Each update replaces both displayed telegrams.
		/// </summary>
		private void TelegramUpdated(TelegramEventArgs e)
		{
			ReadTelegram = e.ReadTelegram;
			SendTelegram = e.SendTelegram;
		}

		/// <summary>
		/// Types Telegram1 through Telegram3, compared by integer value and inclusive, get the
		/// writable PNU list; all others get the full list. Handlers on the old slots are removed
		/// before the list is replaced, so edits on discarded slots are no longer sent. The package
		/// length starts at 1 and adds the Length of each slot not set to UsePZD, so slots of
		/// length 2 and 4 plus one UsePZD slot give 7.
		/// </summary>
		private void SetTelegramStructure(TelegramStructure telegram)
		{
			bool isWritableTelegram = (int)telegram.TelegramType >= (int)ProfiBusTelegramType.Telegram1 &&
			                          (int)telegram.TelegramType <= (int)ProfiBusTelegramType.Telegram3;
			PossiblePNU = isWritableTelegram ? WritablePNU : ReadWritePNU;
			
			if (TelegramDataSlots != null)
			{
				foreach (TelegramDataSlotViewModel viewmodel in TelegramDataSlots)
				{
					viewmodel.PropertyChanged -= TelegramDataSlotPropertyChanged;
				}
			}
			
			// Slots follow the enumeration order of Structure.Values.
			TelegramDataSlots = telegram.Structure.Values.Select(x => new TelegramDataSlotViewModel(x)).ToList();
			uint packageLength = 1;
			
			if (TelegramDataSlots != null)
			{
				foreach (TelegramDataSlotViewModel slot in TelegramDataSlots)
				{
					slot.PropertyChanged += TelegramDataSlotPropertyChanged;
					if (slot.PNU != ProfiBusPNU.UsePZD)
						packageLength += slot.Model.Length;
				}
			}

			TotalPNUPackageLength = string.Format(TranslationEngine.Engine.TranslateString("Text_PackageLength"), packageLength);
		}
		
		/// <summary>
		/// Only PNUSUBINDEX changes are sent, carrying the slot's current PNU and sub-index, for
		/// the telegram type selected at that moment. The service may answer with
		/// TelegramStructureChanged, which rebuilds the slots.
		/// </summary>
		private void TelegramDataSlotPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var viewmodel = sender as TelegramDataSlotViewModel;
			var slot = viewmodel.Model;
			if (e.PropertyEquals(() => viewmodel.PNUSUBINDEX))
				_service.EditTelegramStructure(SelectedTelegram, slot.Slot, slot.PNU, slot.SubIndex);
		}

		/// <summary>
		/// Structures for any type other than the selected one are ignored.
		/// </summary>
		private void TelegramStructureChanged(TelegramStructure obj)
		{
			if (SelectedTelegram == obj.TelegramType)
				SetTelegramStructure(obj);
		}

		/// <summary>
		/// A connection status change can start or stop the refresh timer.
		/// </summary>
		private void ConnectionStatusPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyEquals(() => Model.ConnectionStatus.Value))
				UpdateRefreshTimerState();
		}

		/// <summary>
		/// Flag 2 takes precedence over 3, and 3 over 4. When none is set, the previous lists
		/// remain, and those are null until a mode flag has been seen.
		/// </summary>
		private void OperationModePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyEquals(() => Model.OperationMode.Values))
			{
				if (Model.OperationMode.Values[2])
					CreateTorqueRegulationControlWordEntries();
				else if (Model.OperationMode.Values[3])
					CreateSpeedRegulationControlWordEntries();
				else if (Model.OperationMode.Values[4])
					CreatePositioningControlWordEntries();
			}
		}

		/// <summary>
		/// Value 0x200 enables the Profibus part and 0x260 the Profinet part, while
		/// Options.IsGodModeActive enables both. The page is enabled when either one holds.
		/// </summary>
		private void TechModulePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyEquals(() => Model.TechModule.Value))
			{
				int techmodule = Model.TechModule.Value;
				HasProfibus = techmodule == 0x200 || Options.IsGodModeActive;
				HasProfinet = techmodule == 0x260 || Options.IsGodModeActive;
				IsEnabled = HasProfibus | HasProfinet;
			}
		}
		
		/// <summary>
		/// Writes the backing field directly rather than going through SetProfinetName, then raises
		/// the notification so the view shows the model's name.
		/// </summary>
		private void ProfinetNamePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				_profinetName = Model.ProfinetName.Value;
				OnPropertyChanged(() => ProfinetName);
			}
		}
		
		/// <summary>
		/// Only staged-value changes are mirrored, and only the masked bits are kept, so 0x12345
		/// becomes 0x10000, the Profinet entry.
		/// </summary>
		private void ProfinetInterfacePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyEquals(() => Model.ProfinetInterface.VolatileValue))
			{
				ExclusiveRefreshLock.LockExecute(Model.ProfinetInterface, () =>
				{
					int value = Model.ProfinetInterface.VolatileValue;
					SelectedProfinetInterface = value & PROFINET_INTERFACE_MASK;
				});
			}
		}
		
		/// <summary>
		/// ControlWord takes the number from GetBitmask, and each item receives its raw bit from
		/// Values.
		/// </summary>
		private void ProfibusControlWordPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyEquals(() => Model.ProfibusControlWord.Values))
			{
				ControlWord = Model.ProfibusControlWord.Values.GetBitmask();
				
				// Sets each item from the bit at its own Index, so the lists must not hold an
				// index outside the bits Values holds. Modes without word items have no lists.
				foreach (var item in ControlWordItems ?? Enumerable.Empty<ControlWordItem>())
					item.IsActive = Model.ProfibusControlWord.Values[item.Index];
			}
		}
		
		/// <summary>
		/// Mirrors the control-word handler for the status word. The setter stores the raw bit and
		/// the item's getter applies IsInverted, so a clear bit 4 shows Off2 as active.
		/// </summary>
		private void ProfibusStatusWordPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyEquals(() => Model.ProfibusStatusWord.Values))
			{
				StatusWord = Model.ProfibusStatusWord.Values.GetBitmask();
				
				foreach (var item in StatusWordItems ?? Enumerable.Empty<ControlWordItem>())
					item.IsActive = Model.ProfibusStatusWord.Values[item.Index];
			}
		}

		/// <summary>
		/// The timer runs only while the page is active and the connection status equals 1.
		/// </summary>
		private void UpdateRefreshTimerState()
		{
			_refreshTimer.IsEnabled = IsActive && Model.ConnectionStatus.Value == 0x1;
		}
		
		/// <summary>
		/// Every tick refreshes. When more than 1000 ms have passed since the last full refresh it
		/// passes HasProfinet, otherwise false. LastProfinetUpdate is stamped only after that call
		/// completes. Any exception stops the timer, and it runs again once UpdateRefreshTimerState
		/// sets IsEnabled to true.
		/// </summary>
		private async void RefreshTimerElapsed(object sender, EventArgs e)
		{
			try
			{
				if ((DateTime.UtcNow - LastProfinetUpdate).TotalMilliseconds > 1000)
				{
					await _service.RefreshProfibus(HasProfinet);
					LastProfinetUpdate = DateTime.UtcNow;
				}
				else
				{
					await _service.RefreshProfibus(false);
				}
			}
			catch
			{
				_refreshTimer.Stop();
			}
		}
		#endregion Methods
		
		#region Nested Types
		
		/// <summary>
		/// One bit of the control or status word, labelled by either a translated Name or a plain
		/// Text, depending on which constructor was used.
		/// </summary>
		public class ControlWordItem : ViewModel
		{
			public int Index { get; private set; }
			public string Text { get; private set; }
			public TranslatedString Name { get; private set; }
			public bool IsInverted { get; set; }
			public bool IsWarning { get; set; }
			public bool IsError { get; set; }
			
			private bool _isActive;
			/// <summary>
			/// Returns the stored bit XOR IsInverted, so stored false with IsInverted true reads as
			/// true. The notification fires on every set, even when the value is unchanged.
			/// </summary>
			public bool IsActive
			{
				get { return _isActive ^ IsInverted; }
				set
				{
					_isActive = value;
					OnPropertyChanged(() => IsActive);
				}
			}
			
			public ControlWordItem(int index, TranslatedString name)
			{
				Index = index;
				Name = name;
			}
			
			public ControlWordItem(int index, string text)
			{
				Index = index;
				Text = text;
			}
		}
		
		/// <summary>
		/// Wraps a TelegramDataSlot for editing; PNU and sub-index edits go straight to the wrapped
		/// model.
		/// </summary>
		public class TelegramDataSlotViewModel : ViewModel<TelegramDataSlot>
		{
			public ProfiBusPNU PNU
			{
				get { return Model.PNU; }
				private set { Model.PNU = value; }
			}
			
			public int SubIndex
			{
				get { return Model.SubIndex; }
				set { Model.SubIndex = value; }
			}
			
			/// <summary>
			/// Encodes PNU * 100000 + sub-index, matching the keys of ReadWritePNU and WritablePNU.
			/// Setting 1200003 splits into PNU 12 and sub-index 3, and the notification fires only
			/// when either part changes.
			/// </summary>
			public long PNUSUBINDEX
			{
				get { return ((int)Model.PNU) * 100000L + Model.SubIndex; }
				set
				{
					long pnu = (int)(value / 100000);
					long subindex = value - (pnu * 100000);
					if (Model.SubIndex != subindex || ((int)Model.PNU) != (int)pnu)
					{
						PNU = (ProfiBusPNU) (int) pnu;
						SubIndex = (int) subindex;
						OnPropertyChanged(() => PNUSUBINDEX);
					}
				}
			}
			
			/// <summary>
			/// Offset and Length read as empty for UsePZD slots.
			/// </summary>
			public string Offset
			{
				get { return PNU != ProfiBusPNU.UsePZD ? Model.Offset.ToString() : ""; }
				private set { }
			}
			
			public string Length
			{
				get { return PNU != ProfiBusPNU.UsePZD ? Model.Length.ToString() : ""; }
				private set { }
			}
			
			/// <summary>
			/// Shows the slot's integer value as text.
			/// </summary>
			public string Slot
			{
				get { return ((int)Model.Slot).ToString(); }
				private set { }
			}
			
			public string Name
			{
				get { return Model.Name; }
				private set { }
			}
			
			public TelegramDataSlotViewModel(TelegramDataSlot model)
				: base(model)
			{
				
			}
		}
		#endregion Nested Types
	}
}
