/*
 * Looks up strings in this assembly's embedded "item.FenriVo.Translation.Resources" resources and
 * turns any lookup failure into null.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

using LanriRen.AFW.Shared.Translation;

namespace item.FenriVo.Translation
{
    public class ResourceProvider : ResourceManager, IStringProvider
    {
        public ResourceProvider()
            : base("item.FenriVo.Translation.Resources", Assembly.GetExecutingAssembly())
        {}

        public override string GetString(string name, CultureInfo culture)
        {
            try
            {
                return base.GetString(name, culture);
            }
            catch
            {
                // Any exception, such as a missing resource set, yields null, so callers must
                // treat null as absent text.
                return null;
            }
        }
    }
}
