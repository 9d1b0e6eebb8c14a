using item.FenriVo.Services;
using item.FenriVo.Translation;
using AnalogInputModel = item.FenriVo.Models.Parameters.IO.AnalogInput;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.IO
{
	/// <summary>
	/// Offsets, speed/torque/position set point scaling, filter time and safe zero of the analog inputs.
	/// The view binds the model's data objects.
	/// </summary>
	public class AnalogInput : FunctionalPage
	{
		public new AnalogInputModel Model { get { return (AnalogInputModel)base.Model; } }

		public AnalogInput(IServiceInterface service)
			: base(service.GetAnalogInput())
		{
			Title = new TranslatedString("Title_AnalogInput");
			HelpResource = "IOAnalogInputHelp";
		}
	}
}
