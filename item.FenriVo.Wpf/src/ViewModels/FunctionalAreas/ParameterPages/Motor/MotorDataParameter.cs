/*
 * Backs the motor data page. It shows the motor matching the model's current motor number and
 * sends a chosen motor number to the service. It also turns two boolean temperature flags into a
 * three-way choice and back. CurrentMotorChanged refreshes SelectedMotorData from
 * Model.AvailableMotors. TemperatureDataPropertyChanged and the OnPropertyChanged override
 * translate between TemperatureData.Values[7] and [4] and SelectedDigitalTemperatureType, each
 * inside ExclusiveRefreshLock.LockExecute.
 */
using System.Collections.Generic;
using System.ComponentModel;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System.Windows.Input;
using System.Linq;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;
using LanriRen.AFW.Wpf.Internal;
using MotorDataParameterModel = item.FenriVo.Models.Parameters.Motor.MotorDataParameter;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	public class MotorDataParameter : FunctionalPage
	{
		#region MEMBERS

		/// <summary>
		/// Null whenever no entry in Model.AvailableMotors has an ItemNumber equal to
		/// Model.CurrentMotor.Value.
		/// </summary>
		private MotorData _selectedMotorData;
		/// <summary>
		/// Uses the DigitalTemperatureTypes values: 0 none, 1 opener, 2 closer.
		/// </summary>
		private int _selectedDigitalTemperatureType;
		private readonly IServiceInterface _service;

		#endregion

		#region COMMANDS

		private static readonly ICommand ApplyMotorDataCommand = GetResource<ICommand>("ApplyMotorDataCommand");

		#endregion

		#region PROPERTIES

		public IEnumerable<ComboBoxEntry> Directions { get; private set; }

		public IEnumerable<ComboBoxEntry> DigitalTemperatureTypes { get; private set; }

		public MotorData SelectedMotorData
		{
			get { return _selectedMotorData; }
			// Only CurrentMotorChanged sets this, so the view cannot pick a motor through it.
			private set
			{
				_selectedMotorData = value;
				OnPropertyChanged(() => SelectedMotorData);
			}
		}

		public int SelectedDigitalTemperatureType
		{
			get { return _selectedDigitalTemperatureType; }
			set
			{
				_selectedDigitalTemperatureType = value;
				OnPropertyChanged(() => SelectedDigitalTemperatureType);
			}
		}

		/// <summary>
		/// Hides the base Model with a typed cast of the object that
		/// service.GetMotorDataParameter() returned.
		/// </summary>
		public new MotorDataParameterModel Model { get { return (MotorDataParameterModel)base.Model; } }

		#endregion

		#region INITIALIZE

		public MotorDataParameter(IServiceInterface service)
			: base(service.GetMotorDataParameter())
		{
			Directions = new List<ComboBoxEntry>
			{
				new ComboBoxEntry(new TranslatedString("Text_MotorDirection_Right"), 0),
				new ComboBoxEntry(new TranslatedString("Text_MotorDirection_Left"), 1)
			};

			DigitalTemperatureTypes = new List<ComboBoxEntry>
			{
				new ComboBoxEntry(new TranslatedString("Label_DigitalTemperatureType_None"), 0),
				new ComboBoxEntry(new TranslatedString("Label_DigitalTemperatureType_Opener"), 1),
				new ComboBoxEntry(new TranslatedString("Label_DigitalTemperatureType_Closer"), 2)
			};

			Title = new TranslatedString("Title_MotorDataParameter");
			HelpResource = "MotorDataParameterHelp";
			_service = service;

			// Nothing assigns SelectedMotorData here, so it stays null until CurrentMotor raises
			// PropertyChanged.
			Model.CurrentMotor.PropertyChanged += CurrentMotorChanged;

			Model.TemperatureData.PropertyChanged += TemperatureDataPropertyChanged;

			InitializeCommandBindings();
		}

		#endregion

		#region COMMANDS

		private void InitializeCommandBindings()
		{
			CommandHandler.Register(ApplyMotorDataCommand, ApplyMotorData);
		}

		#endregion

		#region EVENT HANDLERS

		private void CurrentMotorChanged(object sender, PropertyChangedEventArgs e)
		{
			// SingleOrDefault returns null when no motor matches and throws if two available
			// motors share the same ItemNumber.
			SelectedMotorData =
				Model.AvailableMotors.SingleOrDefault(motor => motor.ItemNumber == Model.CurrentMotor.Value);
		}

		private void TemperatureDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change notification for Values itself triggers the mapping; other
			// TemperatureData properties are ignored.
			if (e.PropertyEquals(() => Model.TemperatureData.Values))
				ExclusiveRefreshLock.LockExecute(SelectedDigitalTemperatureType, () =>
				{
					var opener = Model.TemperatureData.Values[7];
					var closer = Model.TemperatureData.Values[4];
					// With [7] true and [4] true the result is 2, with [7] true and [4] false it
					// is 1, and with [7] false it is 0 whatever [4] holds.
					SelectedDigitalTemperatureType = opener ? (closer ? 2 : 1) : 0;
				});
		}

		protected override void OnPropertyChanged(PropertyName property)
		{
			if (property.Equals(() => SelectedDigitalTemperatureType))
				ExclusiveRefreshLock.LockExecute(SelectedDigitalTemperatureType, () =>
				{
					// This is the reverse mapping: 2 sets both flags, 1 sets only [7], and 0 or
					// any other number clears both.
					var value = (double)SelectedDigitalTemperatureType;
					Model.TemperatureData.Values[7] = value == 1 || value == 2;
					Model.TemperatureData.Values[4] = value == 2;
				});

			// Runs for every property, so the notification goes out after any flags have been
			// written.
			base.OnPropertyChanged(property);
		}

		#endregion

		#region METHODS

		public void ApplyMotorData()
		{
			// With no matching motor selected, 0 is sent as the item number.
			_service.ApplyMotorData(SelectedMotorData?.ItemNumber ?? 0);
		}

		#endregion
	}
}
