/*
 * Gives raw access to controller objects. Index and Subindex pick an object, and each change of
 * either looks up the value the service holds through GetVariableObject and copies it into Value.
 * ReadCommand and WriteCommand, registered in the constructor, call the service asynchronously.
 * Read fetches the value into Value, and Write sends Index, Subindex and Value together.
 */
using System.Windows.Input;
using item.FenriVo.Models.CommandLine;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
	/// <summary>
	/// Reads and writes any controller object by index and subindex. Choosing an object shows the
	/// value the service holds for it; Read fetches it from the controller, Write sends Value.
	/// </summary>
	public class CommandLine : FunctionalPage
	{
		private readonly IServiceInterface _service;
		private short _index;
		private byte _subindex;
		private int _value;

		public short Index
		{
			get { return _index; }
			set
			{
				_index = value;
				OnPropertyChanged(() => Index);
			}
		}

		public byte Subindex
		{
			get { return _subindex; }
			set
			{
				_subindex = value;
				OnPropertyChanged(() => Subindex);
			}
		}

		public int Value
		{
			get { return _value; }
			set
			{
				_value = value;
				OnPropertyChanged(() => Value);
			}
		}

		public ICommand ReadCommand { get; } = new RoutedCommand();

		public ICommand WriteCommand { get; } = new RoutedCommand();

		public CommandLine(IServiceInterface service)
			: base(service.GetCommandLine())
		{
			_service = service;

			Title = new TranslatedString("Title_CommandLine");
			HelpResource = "MotorCommandLineHelp";

			CommandHandler.Register(ReadCommand, Read);
			CommandHandler.Register(WriteCommand, Write);
		}

		/// <summary>
		/// Runs as async void from the command, so the command returns before the read ends. Value
		/// is set once the awaited result arrives. Setting it triggers no further lookup, because
		/// only Index and Subindex changes do.
		/// </summary>
		private async void Read()
		{
			var result = await _service.ReadVariableObject(Index, Subindex);
			Value = result.Value;
		}

		private async void Write()
		{
			await _service.WriteVariableObject(new CommandLineInput { Index = Index, Subindex = Subindex, Value = Value });
		}

		protected override void OnPropertyChanged(PropertyName property)
		{
			if (property.Equals(() => Index) || property.Equals(() => Subindex))
			{
				// A null result leaves Value unchanged. For example, switching to an object the
				// service does not hold keeps showing the last value.
				var result = _service.GetVariableObject(Index, Subindex);
				if (result != null)
					Value = result.Value;
			}

			base.OnPropertyChanged(property);
		}
	}
}
