using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using LanriRen.AFW.Shared.Exceptions;

namespace LanriRen.AFW.Shared.Translation
{
    /// <summary>
    /// Entry-point for an application's translation engine.
    /// </summary>
    public class Translation : ITranslationEngine
    {
        #region private fields!

        private IStringProvider _stringProvider;
        /// <summary>
        /// One engine per process. Calling Initialize again replaces it, and handlers attached to
        /// the old instance stay with it.
        /// </summary>
        private static ITranslationEngine _engine;

        #endregion

        #region ITranslationEngine implementation

        /// <summary>
        /// The currently set culture in the translator.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            // The culture is per thread: setting it here does not change other threads' lookups.
            get { return Thread.CurrentThread.CurrentUICulture; }
            private set { Thread.CurrentThread.CurrentUICulture = value; }
        }

        #endregion

        #region events

        /// <summary>
        /// Raised if the culture changed.
        /// </summary>
        public event EventHandler CultureChanged;

        #endregion

        private Translation(IStringProvider stringProvider)
        {
            _stringProvider = stringProvider;
        }

        #region methods

        /// <summary>
        /// Sets the current culture to use for the translation-process.
        /// </summary>
        /// <param name="culture">The culture to set.</param>
        public void SetCulture(CultureInfo culture)
        {
            CurrentCulture = culture;
            // Raised after the thread culture is set, even if it is unchanged, so handlers read
            // the new value.
            OnCultureChanged();
        }

        /// <summary>
        /// Translates the specified string using the current culture.
        /// </summary>
        /// <param name="key">The key to translate.</param>
        /// <returns>The translated string using the current culture.</returns>
        public string TranslateString(string key)
        {
            return TranslateString(key, CurrentCulture);
        }

        /// <summary>
        /// Translates the specified string using the specified culture.
        /// </summary>
        /// <param name="key">The key to translate.</param>
        /// <param name="culture">The culture to translate the key in.</param>
        /// <returns>The translated string in the specified culture.</returns>
        public string TranslateString(string key, CultureInfo culture)
        {
            var value = _stringProvider.GetString(key, culture);
            // Null or whitespace results fall back to the key. Text after the first underscore is
            // used, e.g. "Main_Title" gives "Title" and "Title_" gives "". A key without an
            // underscore is returned as is.
            if (string.IsNullOrWhiteSpace(value))
            {
                try
                {
                    if (key.Contains('_'))
                        return key.Substring(key.IndexOf('_') + 1); // Rigged-Translation for dev-purpose
                }
                catch (Exception) { }
                // With a null key the Contains call throws and is swallowed, so null comes back.
                return key;
            }

            return value;
        }

        #endregion

        /// <summary>
        /// Raises the CultureChanged event.
        /// </summary>
        private void OnCultureChanged()
        {
            var e = new EventArgs();
            // Handlers run synchronously on the calling thread.
            if (CultureChanged != null)
                CultureChanged(this, e);
        }

        /// <summary>
        /// Gets the singleton instance of the translation engine.
        /// </summary>
        public static ITranslationEngine Engine
        {
            get
            {
                // Throws until Initialize has run once.
                ThrowIfNotInitialized();
                return _engine;
            }
            private set
            {
                _engine = value;
            }
        }

        private static void ThrowIfNotInitialized()
        {
            if (_engine == null)
                throw new UnsupportedException("The translator has to be initialized first!");
        }

        /// <summary>
        /// Initializes the translation system.
        /// </summary>
        /// <param name="stringProvider">The string-provider used to query text from.</param>
        public static void Initialize(IStringProvider stringProvider)
        {
            Engine = new Translation(stringProvider);
        }
    }
}
