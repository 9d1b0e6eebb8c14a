/*
 * Reads the updater's texts by key from the embedded resources, using the current UI culture;
 * GetString returns null for a missing key.
 */
using System.Resources;

namespace item.FenriVo.Updater
{
    /// <summary>
    /// The updater's texts (Translation.resx).
    /// </summary>
    internal static class Translation
    {
        private static readonly ResourceManager Resources = new ResourceManager("item.FenriVo.Updater.Translation", typeof(Translation).Assembly);

        internal static string Button_OK
        {
            get { return Resources.GetString("Button_OK"); }
        }
    }
}
