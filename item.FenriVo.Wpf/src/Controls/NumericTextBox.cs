/*
 * Refuses typed or pasted text that would not leave the box holding a number or the start of one,
 * judged on the text the edit would produce.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace item.FenriVo.Wpf.Controls
{
    /// <summary>
    /// A text box that takes only a number: typed or pasted text that would not leave a
    /// number (or its beginning, such as "-" or "1.") is refused.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        public NumericTextBox()
        {
            DataObject.AddPastingHandler(this, OnPasting);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !IsNumeric(ResultingText(e.Text));
            base.OnPreviewTextInput(e);
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            var text = e.DataObject.GetData(typeof(string)) as string;
            if (text == null || !IsNumeric(ResultingText(text)))
                e.CancelCommand();
        }

        private string ResultingText(string input)
        {
            // The edit replaces the selection: with Text "12" and "2" selected (start 1, length
            // 1), input "5" gives "15".
            return Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, input);
        }

        private static bool IsNumeric(string text)
        {
            var culture = CultureInfo.CurrentCulture.NumberFormat;
            // Empty text and a lone negative sign are accepted so the box can be cleared or a
            // negative number begun.
            if (text.Length == 0 || text == culture.NegativeSign)
                return true;
            // A trailing separator is padded, so "1." is checked as "1.0" in a culture that uses
            // ".".
            if (text.EndsWith(culture.NumberDecimalSeparator))
                text = text + "0";
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out _);
        }
    }
}
