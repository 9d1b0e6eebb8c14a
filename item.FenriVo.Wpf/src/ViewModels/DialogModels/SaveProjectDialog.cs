/*
 * Asks whether to save the project before continuing: each of three commands records its choice in
 * Result and requests closing, and RunOnce returns that choice after the dialog closes.
 */
using System.Windows.Input;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.DialogModels
{
	public class SaveProjectDialog : DialogModel
	{
		public enum DialogResult
		{
			Cancel,
			Save,
			SaveFile,
			DoNotSave
		}

		/// <summary>
		/// Stays Cancel, the default enum value, when the dialog closes without any of the three
		/// commands running.
		/// </summary>
		public DialogResult Result { get; private set; }

		public ICommand SaveCommand { get; } = new RoutedCommand();
		public ICommand SaveFileCommand { get; } = new RoutedCommand();
		public ICommand DoNotSaveCommand { get; } = new RoutedCommand();

		public SaveProjectDialog()
		{
			Title = new TranslatedString("Title_SaveProject");
		}

		public DialogResult RunOnce()
		{
			base.RunOnce();

			return Result;
		}

		protected override void InitializeCommandBindings()
		{
			CommandHandler.Register(SaveCommand, Save);
			CommandHandler.Register(SaveFileCommand, SaveFile);
			CommandHandler.Register(DoNotSaveCommand, DoNotSave);
		}

		protected void Save()
		{
			Result = DialogResult.Save;
			OnCloseRequested();
		}

		protected void SaveFile()
		{
			Result = DialogResult.SaveFile;
			OnCloseRequested();
		}

		protected void DoNotSave()
		{
			Result = DialogResult.DoNotSave;
			OnCloseRequested();
		}
	}
}
