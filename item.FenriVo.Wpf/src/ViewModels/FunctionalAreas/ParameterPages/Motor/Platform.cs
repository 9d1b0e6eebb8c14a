/*
 * Expert-level motor platform page whose four commands each copy a positive-direction torque or
 * speed-regulation value onto its negative-direction counterpart.
 */
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using System.Windows.Input;
using LanriRen.AFW.Wpf;
using PlatformModel = item.FenriVo.Models.Parameters.Motor.Platform;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	public class Platform : FunctionalPage
	{
		#region COMMANDS

		/// <summary>
		/// Static, so each command is looked up once for the type and shared by all instances.
		/// </summary>
		private static readonly ICommand CopyRise = GetResource<ICommand>("CopyTorqueRise");
		private static readonly ICommand CopyReduction = GetResource<ICommand>("CopyTorqueReduction");
		private static readonly ICommand CopyAcceleration = GetResource<ICommand>("CopySpeedAcceleration");
		private static readonly ICommand CopyDeceleration = GetResource<ICommand>("CopySpeedDeceleration");

		#endregion

		#region PROPERTIES

		public new PlatformModel Model { get { return (PlatformModel)base.Model; } }

		#endregion

		#region INITIALIZE

		public Platform(IServiceInterface service)
			: base(service.GetPlatform())
		{
			// Marks this page as an expert page, unlike the other motor pages here, which set no
			// VisibilityMode.
			VisibilityMode = VisibilityMode.Expert;

			Title = new TranslatedString("Title_Platform");
			HelpResource = "MotorPlatformHelp";

			InitializeCommandBindings();
		}

		#endregion

		#region COMMANDS

		private void InitializeCommandBindings()
		{
			CommandHandler.Register(CopyRise, CopyTorqueRise);
			CommandHandler.Register(CopyReduction, CopyTorqueReduction);
			CommandHandler.Register(CopyAcceleration, CopySpeedAcceleration);
			CommandHandler.Register(CopyDeceleration, CopySpeedDeceleration);
		}

		private void CopyTorqueRise()
		{
			// The copy runs one way only: the negative value is overwritten and the source is left
			// as it was.
			Model.TorqueNegativeRise.Value = Model.TorqueRise.Value;
		}

		private void CopyTorqueReduction()
		{
			Model.TorqueNegativeReduction.Value = Model.TorqueReduction.Value;
		}

		private void CopySpeedAcceleration()
		{
			Model.SpeedRegulationNegativeAcceleration.Value = Model.SpeedRegulationAcceleration.Value;
		}

		private void CopySpeedDeceleration()
		{
			Model.SpeedRegulationNegativeDeceleration.Value = Model.SpeedRegulationDeceleration.Value;
		}

		#endregion
	}
}
