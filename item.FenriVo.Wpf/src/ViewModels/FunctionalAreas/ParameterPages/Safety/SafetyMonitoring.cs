using item.FenriVo.Services;
using item.FenriVo.Translation;
using SafetyMonitoringModel = item.FenriVo.Models.Parameters.Safety.SafetyMonitoring;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Safety
{
	/// <summary>
	/// Monitoring thresholds: following-error shutdown, overspeed protection and the I²t monitoring.
	/// The view binds the model's data objects.
	/// </summary>
	public class SafetyMonitoring : FunctionalPage
	{
		public new SafetyMonitoringModel Model { get { return (SafetyMonitoringModel)base.Model; } }

		public SafetyMonitoring(IServiceInterface service)
			: base(service.GetSafetyMonitoring())
		{
			Title = new TranslatedString("Title_SafetyMonitoring");
			HelpResource = "SafetySafetyMonitoringHelp";
		}
	}
}
