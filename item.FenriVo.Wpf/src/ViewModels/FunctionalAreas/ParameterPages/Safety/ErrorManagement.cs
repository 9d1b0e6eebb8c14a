using item.FenriVo.Services;
using item.FenriVo.Translation;
using ErrorManagementModel = item.FenriVo.Models.Parameters.Safety.ErrorManagement;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Safety
{
	/// <summary>
	/// The reaction the controller takes for each error, and the least reaction it allows.
	/// The view binds the model's data objects.
	/// </summary>
	public class ErrorManagement : FunctionalPage
	{
		public new ErrorManagementModel Model { get { return (ErrorManagementModel)base.Model; } }

		public ErrorManagement(IServiceInterface service)
			: base(service.GetErrorManagement())
		{
			Title = new TranslatedString("Title_ErrorManagement");
			HelpResource = "SafetyErrorManagementHelp";
		}
	}
}
