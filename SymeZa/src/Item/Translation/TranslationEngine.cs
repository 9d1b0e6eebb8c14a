/*
 * Shared translator backed by the assembly's embedded resource tables. Initialize creates the
 * single Engine instance. SetCulture changes the calling thread's UI culture and the default for
 * new threads, then raises CultureChanged. CultureEventManager forwards that event to
 * TranslatedString instances so they translate again.
 */
using System;
using System.Resources;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Threading;

namespace item.Translation
{
	public class TranslationEngine
	{
		public event EventHandler CultureChanged;
		private ResourceManager _TranslationProvider;

		public CultureInfo CurrentCulture
		{
			get
			{
				return Thread.CurrentThread.CurrentUICulture;
			}
			private set
			{
				Thread.CurrentThread.CurrentUICulture = value;
				CultureInfo.DefaultThreadCurrentUICulture = value;
			}
		}

		private TranslationEngine()
		{
			var resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
			_TranslationProvider = new ResourceManager("SymeZa.Translation.TextResources.Resources", Assembly.GetExecutingAssembly());
		}

		public void SetCulture(CultureInfo culture)
		{
			CurrentCulture = culture;
			OnCultureChanged();
		}

		public string TranslateString(string key)
		{
			return TranslateString(key, CurrentCulture);
		}

		/// <summary>
		/// Falls back when the lookup throws or returns blank text. A key containing an underscore
		/// returns the part after the last one, so Menu_Open gives Open; any other key is returned
		/// unchanged.
		/// </summary>
		public string TranslateString(string key, CultureInfo culture)
		{
			try
			{
				string translation = null;
				try
				{
					translation = _TranslationProvider.GetString(key, culture);
				}
				catch { }

				if (string.IsNullOrWhiteSpace(translation))
				{
					try
					{
						if (key.Contains('_'))
							return key.Substring(key.LastIndexOf('_') + 1);
					}
					catch (Exception) { }

					return key;
				}

				// Turns the literal backslash escape pairs stored in resource text into real
				// newline, carriage-return and tab characters.
				return translation.Replace("\\n", "\n").Replace("\\r", "\r").Replace("\\t", "\t");
			}
			catch
			{
				return key;
			}
		}

		private void OnCultureChanged()
		{
			CultureChanged?.Invoke(this, new EventArgs());
		}

		private static TranslationEngine _engine;

		public static TranslationEngine Engine
		{
			get { return _engine; }
			private set { _engine = value; }
		}

		public static void Initialize()
		{
			Engine = new TranslationEngine();
		}
	}
}
