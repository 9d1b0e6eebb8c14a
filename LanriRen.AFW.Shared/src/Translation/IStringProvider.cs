using System.Globalization;
using System.Resources;

namespace LanriRen.AFW.Shared.Translation
{
    /// <summary>
    /// Provides strings for the translation engine.
    /// </summary>
    public interface IStringProvider
    {
        /// <summary>
        /// Gets the string from the store.
        /// </summary>
        /// <param name="key">The key to lookup in the store.</param>
        /// <param name="culture">The culture to use in the store.</param>
        /// <returns>The resulting string.</returns>
        string GetString(string key, CultureInfo culture);
    }
}
