using item.FenriVo.Services;
using item.FenriVo.Translation;
using DigitalOutputModel = item.FenriVo.Models.Parameters.IO.DigitalOutput;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.IO
{
	/// <summary>
	/// The function of each digital output and the outputs' current state.
	/// The view binds the model's data objects.
	/// </summary>
	public class DigitalOutput : FunctionalPage
	{
		public new DigitalOutputModel Model { get { return (DigitalOutputModel)base.Model; } }

		public DigitalOutput(IServiceInterface service)
			: base(service.GetDigitalOutput())
		{
			Title = new TranslatedString("Title_DigitalOutput");
			HelpResource = "IODigitalOutputHelp";
		}
	}
}
