using item.FenriVo.Services;
using item.FenriVo.Translation;
using AngleTransmitterModel = item.FenriVo.Models.Parameters.Motor.AngleTransmitter;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	/// <summary>
	/// The angle transmitter (resolver/encoder): setup, resolution, the inputs used for commutation, speed and position, offset.
	/// The view binds the model's data objects.
	/// </summary>
	public class AngleTransmitter : FunctionalPage
	{
		public new AngleTransmitterModel Model { get { return (AngleTransmitterModel)base.Model; } }

		public AngleTransmitter(IServiceInterface service)
			: base(service.GetAngleTransmitter())
		{
			Title = new TranslatedString("Title_AngleTransmitter");
			HelpResource = "MotorAngleTransmitterHelp";
		}
	}
}
