/*
 * Starts and cancels automatic motor regulation through the service. It shows whether regulation
 * is running. Starting needs the user to accept a movement warning before
 * MovementMode.CalibrateMotor is sent. Cancelling sends MovementMode.NormalStop with no prompt.
 * IsRegulationInProgress is worked out again from Model.Movement and Model.MovementStatus whenever
 * either raises a change to Value.
 */
using System.ComponentModel;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System.Windows.Input;
using LanriRen.AFW.Wpf;
using LanriRen.AFW.Wpf.Internal;
using RegulatorModel = item.FenriVo.Models.Parameters.Motor.Regulator;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	public class Regulator : FunctionalPage
	{
		#region MEMBERS

		private IServiceInterface _service;

		private LinearUnit _selectedLinearUnit;
		private bool _isRegulationInProgress;

		#endregion

		#region PROPERTIES

		public LinearUnit SelectedLinearUnit
		{
			get { return _selectedLinearUnit; }
			set
			{
				_selectedLinearUnit = value;
				OnPropertyChanged(() => SelectedLinearUnit);
			}
		}

		public bool IsRegulationInProgress
		{
			get { return _isRegulationInProgress; }
			set
			{
				_isRegulationInProgress = value;
				OnPropertyChanged(() => IsRegulationInProgress);
			}
		}

		/// <summary>
		/// Typed view of the object returned by service.GetRegulator().
		/// </summary>
		public new RegulatorModel Model { get { return (RegulatorModel)base.Model; } }

		#endregion

		#region INITIALIZE

		public Regulator(IServiceInterface service)
			: base(service.GetRegulator())
		{
			Title = new TranslatedString("Title_Regulator");
			HelpResource = "MotorRegulatorHelp";
			_service = service;

			InitializeCommandBindings();

			// Both sources share one handler, so a change to either one re-reads both values.
			Model.Movement.PropertyChanged += OnMovementStatusChanged;
			Model.MovementStatus.PropertyChanged += OnMovementStatusChanged;
		}

		#endregion

		#region COMMANDS

		/// <summary>
		/// Static fields are set up before any instance constructor runs, so these are ready when
		/// InitializeCommandBindings registers them.
		/// </summary>
		private static readonly ICommand AutomaticRegulationCommand = GetResource<ICommand>("ApplyAutomaticRegulationCommand");
		private static readonly ICommand CancelRegulationCommand = GetResource<ICommand>("CancelAutomaticRegulationCommand");

		private void InitializeCommandBindings()
		{
			CommandHandler.Register(AutomaticRegulationCommand, ApplyAutomaticRegulation);
			CommandHandler.Register(CancelRegulationCommand, CancelAutomaticRegulation);
		}

		private void ApplyAutomaticRegulation()
		{
			// Any result other than Accept sends nothing.
			if (Application.ShowMovementWarning() == MessageResult.Accept)
				_service.SendMovementCommand(MovementMode.CalibrateMotor);
		}

		private void CancelAutomaticRegulation()
		{
			_service.SendMovementCommand(MovementMode.NormalStop);
		}

		private void OnMovementStatusChanged(object sender, PropertyChangedEventArgs e)
		{
			// For example, Movement 1 with MovementStatus 0 gives false. Only both equal to 1
			// gives true.
			if (e.PropertyName.Equals("Value"))
				IsRegulationInProgress = Model.Movement.Value == 1 && Model.MovementStatus.Value == 1;
		}

		#endregion
	}
}
