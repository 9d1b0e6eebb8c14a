using item.FenriVo.Services;
using item.FenriVo.Translation;
using BrakingResistanceModel = item.FenriVo.Models.Parameters.Motor.BrakingResistance;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	/// <summary>
	/// Whether an external braking resistor is used, and the braking chopper's I²t load.
	/// The view binds the model's data objects.
	/// </summary>
	public class BrakingResistance : FunctionalPage
	{
		public new BrakingResistanceModel Model { get { return (BrakingResistanceModel)base.Model; } }

		public BrakingResistance(IServiceInterface service)
			: base(service.GetBrakingResistance())
		{
			Title = new TranslatedString("Title_BrakingResistance");
			HelpResource = "MotorBrakingResistanceHelp";
		}
	}
}
