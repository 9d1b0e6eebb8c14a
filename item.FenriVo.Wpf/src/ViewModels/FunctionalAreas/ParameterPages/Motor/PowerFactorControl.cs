using item.FenriVo.Services;
using item.FenriVo.Translation;
using PowerFactorControlModel = item.FenriVo.Models.Parameters.Motor.PowerFactorControl;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	/// <summary>
	/// Whether power factor correction runs, and its I²t load.
	/// The view binds the model's data objects.
	/// </summary>
	public class PowerFactorControl : FunctionalPage
	{
		public new PowerFactorControlModel Model { get { return (PowerFactorControlModel)base.Model; } }

		public PowerFactorControl(IServiceInterface service)
			: base(service.GetPowerFactorControl())
		{
			Title = new TranslatedString("Title_PowerFactorControl");
			HelpResource = "MotorPowerFactorControlHelp";
		}
	}
}
