/*
 * Describes one selectable language: a culture built from a culture code, its native display name,
 * and a flag image looked up by key in a resource dictionary loaded from the application's
 * LanguageFlags XAML. The dictionary is static, so each new instance replaces it just before its
 * own lookup.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using LanriRen.AFW.Shared;

namespace item.Translation
{
	public class LanguageModel : WpfModel
	{
		public CultureInfo Culture { get; private set; }
		public ImageSource Image { get; private set; }
		public string Name { get; private set; }

		private static ResourceDictionary FlagResources;

		public LanguageModel(string cultureCode, string imageSource)
		{
			Culture = new CultureInfo(cultureCode);
			Name = Culture.NativeName;
			FlagResources = new ResourceDictionary();
			FlagResources.Source = new System.Uri("/SymeZa;component/Translation/LanguageFlags/LanguageFlags.xaml", System.UriKind.RelativeOrAbsolute);
			Image = GetResource<ImageSource>(imageSource);
		}

		protected static R GetResource<R>(object resourceKey)
		{
			return (R)FlagResources[resourceKey];
		}
	}
}
