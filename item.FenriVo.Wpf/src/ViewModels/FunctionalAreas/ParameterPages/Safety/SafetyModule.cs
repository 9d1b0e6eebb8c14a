using System.Windows.Input;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using SafetyModuleModel = item.FenriVo.Models.Parameters.Safety.SafetyModule;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Safety
{
	/// <summary>
	/// The safety module (FSM): its type, revisions, serial number, discrepancy time, status and
	/// inputs; the apply command takes the module's configuration into the controller.
	/// </summary>
	public class SafetyModule : FunctionalPage
	{
		private readonly IServiceInterface _service;

		public new SafetyModuleModel Model { get { return (SafetyModuleModel)base.Model; } }

		public ICommand ApplyCommand { get; } = new RoutedCommand();

		public SafetyModule(IServiceInterface service)
			: base(service.GetSafetyModule())
		{
			_service = service;

			Title = new TranslatedString("Title_SafetyModule");
			HelpResource = "SafetySafetyModuleHelp";

			CommandHandler.Register(ApplyCommand, () => _service.ApplySafetyModule());
		}
	}
}
