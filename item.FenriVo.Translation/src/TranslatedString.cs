/*
 * Text is a read-only value that is recomputed from Key by coercion. The constructor and each
 * culture change call CoerceValue, and CoerceText ignores the stored value and returns the current
 * translation of Key.
 */
using System;
using System.Windows;

namespace item.FenriVo.Translation
{
    /// <summary>
    /// A text given by its translation key; Text follows the engine's culture.
    /// </summary>
    public class TranslatedString : DependencyObject
    {
        public string Key { get; private set; }
        private EventHandler _cultureChangedEventHandler;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
        }

        private static readonly DependencyPropertyKey TextPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(Text),
                typeof(string),
                typeof(TranslatedString),
                new PropertyMetadata(string.Empty, null, CoerceText));

        public static readonly DependencyProperty TextProperty = TextPropertyKey.DependencyProperty;

        /// <summary>
        /// Without an engine, Text is the key itself, so "Title_Warning" stays "Title_Warning".
        /// Before the constructor's first coercion, Text is the metadata default, an empty string.
        /// </summary>
        private static object CoerceText(DependencyObject sender, object value)
        {
            var properties = (TranslatedString)sender;

            if (TranslationEngine.Engine != null)
                return TranslationEngine.Engine.TranslateString(properties.Key);
            else
                return properties.Key;
        }

        public TranslatedString(string key)
        {
            Key = key;

            // The handler is registered weakly through CultureEventManager, so a culture change on
            // the engine coerces Text again.
            _cultureChangedEventHandler = new EventHandler(OnCultureChanged);
            CultureEventManager.Add(_cultureChangedEventHandler);

            CoerceValue(TextProperty);
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            CoerceValue(TextProperty);
        }
    }
}
