/*
 * Stores a string in an attached Text property on any UIElement. The property has no default and
 * no change callback, so nothing here reacts to it; it only holds the value for whatever reads it.
 */
using System.Windows;

namespace item.FenriVo.Wpf.Behaviors
{
    public static class Placeholder
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(Placeholder));

        public static void SetText(UIElement element, string value)
        {
            element.SetValue(TextProperty, value);
        }

        public static string GetText(UIElement element)
        {
            return (string)element.GetValue(TextProperty);
        }
    }
}
