using item.FenriVo.Services;
using item.FenriVo.Translation;
using AnalogOutputModel = item.FenriVo.Models.Parameters.IO.AnalogOutput;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.IO
{
	/// <summary>
	/// The monitored object, scale and fixed voltage of each analog output.
	/// The view binds the model's data objects.
	/// </summary>
	public class AnalogOutput : FunctionalPage
	{
		public new AnalogOutputModel Model { get { return (AnalogOutputModel)base.Model; } }

		public AnalogOutput(IServiceInterface service)
			: base(service.GetAnalogOutput())
		{
			Title = new TranslatedString("Title_AnalogOutput");
			HelpResource = "IOAnalogOutputHelp";
		}
	}
}
