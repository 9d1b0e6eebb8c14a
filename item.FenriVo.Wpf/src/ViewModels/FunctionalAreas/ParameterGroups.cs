/*
 * Builds four parameter groups, each pairing a translated title with pages made through
 * Application.Create, and exposes them as static properties. The static constructor assigns all
 * four before any of them can be read, so every caller gets the same group objects and the pages
 * created here once.
 */
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas
{
	public static class ParameterGroups
	{
		/// <summary>
		/// The private setters mean only the static constructor assigns these, so outside code can
		/// read a group but not replace it.
		/// </summary>
		public static FunctionalGroup SafetyParameters { get; private set; }
		public static FunctionalGroup DeviceParameters {get; private set; }
		public static FunctionalGroup InOutParameters { get; private set; }
		public static FunctionalGroup CommunicationParameters { get; private set; }

		/// <summary>
		/// Built once on first access; each group keeps its pages in the order listed, which is the
		/// order they are shown.
		/// </summary>
		static ParameterGroups()
		{
			// The safety group's title uses the key "Title_Security", not a key matching the
			// property name.
			SafetyParameters = new FunctionalGroup(
				new TranslatedString("Title_Security"),
				Application.Create<ParameterPages.Safety.SafetyParameters>(),
				Application.Create<ParameterPages.Safety.SafetyModule>(),
				Application.Create<ParameterPages.Safety.SafetyMonitoring>(),
				Application.Create<ParameterPages.Safety.ErrorManagement>()
			);

			// The device group holds the nine motor pages, the largest of the four groups.
			DeviceParameters = new FunctionalGroup(
				new TranslatedString("Title_DeviceParameter"),
				Application.Create<ParameterPages.Motor.MotorDataParameter>(),
				Application.Create<ParameterPages.Motor.RegulatorUnlock>(),
				Application.Create<ParameterPages.Motor.MotorBrake>(),
				Application.Create<ParameterPages.Motor.Regulator>(),
				Application.Create<ParameterPages.Motor.Platform>(),
				Application.Create<ParameterPages.Motor.BrakingResistance>(),
				Application.Create<ParameterPages.Motor.AngleTransmitter>(),
				Application.Create<ParameterPages.Motor.PowerFactorControl>(),
				Application.Create<ParameterPages.Motor.CommandLine>()
			);

			InOutParameters = new FunctionalGroup(
				new TranslatedString("Title_IOConfiguration"),
				Application.Create<ParameterPages.IO.DigitalInput>(),
				Application.Create<ParameterPages.IO.DigitalOutput>(),
				Application.Create<ParameterPages.IO.AnalogInput>(),
				Application.Create<ParameterPages.IO.AnalogOutput>()
			);

			CommunicationParameters = new FunctionalGroup(
				new TranslatedString("Title_Communication"),
				Application.Create<ParameterPages.Interop.Ethernet>(),
				Application.Create<ParameterPages.Interop.CANOpen>(),
				Application.Create<ParameterPages.Interop.Profibus>()
			);
		}
	}
}
