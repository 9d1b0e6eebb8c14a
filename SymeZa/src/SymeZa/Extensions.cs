/*
 * Appends text to the end of a RichTextBox and colors only that new run. If the color string
 * cannot be parsed, the text keeps its inherited foreground.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SymeZa
{
	public static class Extensions
	{
		public static void AppendText(this RichTextBox box, string text, string color)
		{
			var bc = new BrushConverter();
			TextRange tr = new TextRange(box.Document.ContentEnd, box.Document.ContentEnd);
			tr.Text = text;

			try
			{
				tr.ApplyPropertyValue(TextElement.ForegroundProperty, bc.ConvertFromString(color));
			}
			catch (System.FormatException) { }
		}
	}
}
