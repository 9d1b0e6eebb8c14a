using System;
using System.Globalization;

namespace LanriRen.AFW.Shared.Translation
{
    /// <summary>
    /// Entry-point for an application's translation engine.
    /// </summary>
    public interface ITranslationEngine
    {
        /// <summary>
        /// The currently active culture.
        /// </summary>
        CultureInfo CurrentCulture { get; }

        /// <summary>
        /// Sets the active culture in the translator.
        /// </summary>
        /// <param name="culture">The culture to set.</param>
        void SetCulture(CultureInfo culture);

        /// <summary>
        /// Translates a key using the current culture.
        /// </summary>
        /// <param name="key">The key to translate.</param>
        /// <returns>The translated key.</returns>
        string TranslateString(string key);

        /// <summary>
        /// Translates a key using the specified culture.
        /// </summary>
        /// <param name="key">The key to translate.</param>
        /// <param name="culture">The culture to use for the translation.</param>
        /// <returns>The translated key.</returns>
        string TranslateString(string key, CultureInfo culture);

        /// <summary>
        /// Raised if culture changed.
        /// </summary>
        event EventHandler CultureChanged;
    }
}
