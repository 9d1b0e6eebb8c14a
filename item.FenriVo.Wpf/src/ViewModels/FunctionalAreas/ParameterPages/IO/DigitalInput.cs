using System.Collections.Generic;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using DigitalInputModel = item.FenriVo.Models.Parameters.IO.DigitalInput;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.IO
{
	/// <summary>
	/// The digital input assigned to each input function (jog, referencing, start, stop, way-point
	/// triggers, position selection bits). The values are input bit masks: 2 is DIN0, 512 DIN8,
	/// 2097152 the analog input AIN1 used as digital input.
	/// </summary>
	public class DigitalInput : FunctionalPage
	{
		/// <summary>
		/// Inputs a BL-series controller offers, 0 being none.
		/// </summary>
		public static IEnumerable<ComboBoxEntry> DropDownWayPointsBLSeries { get; } = new List<ComboBoxEntry>
		{
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInputEmpty"), 0),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din0"), 2),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din1"), 4),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din2"), 8),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din3"), 16),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din4"), 32)
		};

		/// <summary>
		/// Inputs a C-series controller offers, 0 being none.
		/// </summary>
		public static IEnumerable<ComboBoxEntry> DropDownWayPointsCSeries { get; } = new List<ComboBoxEntry>
		{
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInputEmpty"), 0),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din8"), 512),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din9"), 1024),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din10"), 2048),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din11"), 4096),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din_Ain1"), 2097152),
			new ComboBoxEntry(new TranslatedString("ComboBox_DigitalInput_Din_Ain2"), 4194304)
		};

		public new DigitalInputModel Model { get { return (DigitalInputModel)base.Model; } }

		public DigitalInput(IServiceInterface service)
			: base(service.GetDigitalInput())
		{
			Title = new TranslatedString("Title_DigitalInput");
			HelpResource = "IODigitalInputHelp";
		}
	}
}
