using item.FenriVo.Services;
using item.FenriVo.Translation;
using SafetyParametersModel = item.FenriVo.Models.Parameters.Safety.SafetyParameters;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Safety
{
	/// <summary>
	/// Limits the drive keeps to: speed limits, software end switches, stop and end-switch decelerations, override.
	/// The view binds the model's data objects.
	/// </summary>
	public class SafetyParameters : FunctionalPage
	{
		public new SafetyParametersModel Model { get { return (SafetyParametersModel)base.Model; } }

		public SafetyParameters(IServiceInterface service)
			: base(service.GetSafetyParameters())
		{
			Title = new TranslatedString("Title_SafetyParameters");
			HelpResource = "SafetySafetyParametersHelp";
		}
	}
}
