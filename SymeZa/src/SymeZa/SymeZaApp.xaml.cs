/*
 * Runs the updater window. The constructor loads the saved UpdaterConfig, applies its culture and
 * builds an FTP or a web IUpdateSource, whose progress events drive the progress bar. When the
 * window has loaded, it reads the version list into tree categories and a file list for each
 * version, then opens the news page in an embedded Chromium browser. Update_Click copies each
 * version's tick into the config and downloads the ticked versions one after another. The config
 * is written to UpdaterConfig.xml after an update and again when the window closes.
 */
using CefSharp;
using CefSharp.Wpf;
using item.Translation;
using Item.Logger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace SymeZa
{
	/// <summary>
	/// The updater's main window: fetches versionlist.xml from the configured update source, lets the user choose the versions
	/// and downloads their files into the installation folder.
	/// versionlist.xml: &lt;VersionList&gt;&lt;Version Name="…" Type="Stable" Executable="…"&gt;&lt;File&gt;served path&lt;/File&gt;…&lt;/Version&gt;…&lt;/VersionList&gt;
	/// </summary>
	public partial class SymeZaApp : Window
	{
		/// <summary>Installation folder, ending with a separator.</summary>
		public static string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>Ending of the served file names, dropped from the local file names.</summary>
		public static string FakeFileEnding = ".update";

		/// <summary>Addresses containing this open inside the news browser, others in the system's browser.</summary>
		public static string InBrowserURL = "";

		/// <summary>
		/// Read once in the constructor and written back by Update_Click and on Closing, so
		/// language and version choices carry over to the next run.
		/// </summary>
		private static readonly string ConfigFile = BaseDir + "UpdaterConfig.xml";

		private readonly UpdaterConfig Config;
		private readonly IUpdateSource Source;
		private readonly ObservableCollection<VersionCategory> Categories = new ObservableCollection<VersionCategory>();
		/// <summary>
		/// Keyed by the VersionInfo instance shown in the tree, so Update_Click finds the served
		/// paths of exactly the item the user ticked; only LoadVersionList fills it.
		/// </summary>
		private readonly Dictionary<VersionInfo, List<string>> VersionFiles = new Dictionary<VersionInfo, List<string>>();

		public SymeZaApp()
		{
			Log.Initialize();
			Config = UpdaterConfig.DeserializeFromXML(ConfigFile);
			// The web URL is the in-browser address even when the FTP source is chosen.
			InBrowserURL = Config.Update_URL_WEB;

			TranslationEngine.Initialize();
			// An empty Language keeps the culture that TranslationEngine.Initialize set.
			if (!string.IsNullOrEmpty(Config.Language))
				TranslationEngine.Engine.SetCulture(new CultureInfo(Config.Language));

			InitializeComponent();

			var languages = new List<LanguageModel> { new LanguageModel("en-US", "Flag_en-US"), new LanguageModel("de-DE", "Flag_de-DE") };
			LanguageBox.ItemsSource = languages;
			// Selects the entry matching the engine's current culture; with no match nothing is
			// selected, and Language_Changed returns early on a null selection.
			LanguageBox.SelectedItem = languages.FirstOrDefault(l => l.Culture.Name == TranslationEngine.Engine.CurrentCulture.Name);
			VersionTree.ItemsSource = Categories;

			if (Config.Update_Primary == "ftp")
			{
				// "host:2121" gives host "host" and port 2121, while a value without a colon uses
				// port 21; a non-numeric port throws from int.Parse.
				string[] host = Config.Update_URL_FTP.Split(':');
				Source = new UpdateSource_FTP(this, host[0], host.Length > 1 ? int.Parse(host[1]) : 21, Config.Update_Username_FTP, Config.Update_Password_FTP);
			}
			else
			{
				Source = new UpdateSource_WEB(this, Config.Update_URL_WEB + "/" + Config.Update_URL_FOLDER);
			}
			// Progress is set through the dispatcher, so the event may be raised from any thread.
			Source.DownloadProgress += p => Dispatcher.BeginInvoke(new Action(() => Progress.Value = p.Percentage));

			// Loads the version list first, then the news page; ShowNews also runs when the list
			// download returned null.
			Loaded += async (s, e) =>
			{
				await LoadVersionList();
				ShowNews();
			};
			Closing += (s, e) => Config.SerializeToXML(ConfigFile);
		}

		/// <summary>
		/// Only Error goes to Log.Error; Debug, Warn and Fatal are logged as Info. With
		/// reportToUser the line is timestamped and appended through the dispatcher, red for errors
		/// and black otherwise.
		/// </summary>
		public void LogEvent(string message, bool reportToUser, LogType type, Exception ex = null)
		{
			if (type == LogType.Error)
				Log.Error(message, ex);
			else
				Log.Info(message, ex);

			if (reportToUser)
				Dispatcher.BeginInvoke(new Action(() => LogBox.AppendText(DateTime.Now.ToString("HH:mm:ss ") + message + "\r", type == LogType.Error ? "Red" : "Black")));
		}

		private async Task LoadVersionList()
		{
			LogEvent(Source.Name + ": " + Source.UpdateURL, true, LogType.Info);
			XmlDocument doc = await Source.DownloadUpdateInfoAsync();
			if (doc == null)
				return;

			bool newVersion = false;
			foreach (XmlElement node in doc.SelectNodes("/VersionList/Version"))
			{
				// A Type attribute that is not a VersionType member name throws from Enum.Parse.
				// Categories are created the first time their type appears, in document order.
				var type = (VersionType)Enum.Parse(typeof(VersionType), node.GetAttribute("Type"));
				var category = Categories.FirstOrDefault(c => c.Name == type);
				if (category == null)
					Categories.Add(category = new VersionCategory { Name = type });

				// A version not yet in the config is added with its executable and sets
				// newVersion, so NewVersionWindow opens at most once per load, however many
				// versions are new.
				var status = Config.Versions.FirstOrDefault(v => v.Name == node.GetAttribute("Name"));
				if (status == null)
				{
					status = new VersionStatus { Name = node.GetAttribute("Name"), ExecutablePath = node.GetAttribute("Executable"), HasExecutable = node.HasAttribute("Executable") };
					Config.Versions.Add(status);
					newVersion = true;
				}

				// The tick starts from the saved ShouldBeInstalled of this version.
				var info = new VersionInfo { Name = status.Name, VersionType = type, IsSelected = status.ShouldBeInstalled };
				category.Versions.Add(info);
				// Takes the inner text of each File child as served; a version without File
				// elements gets an empty list.
				VersionFiles[info] = node.SelectNodes("File").Cast<XmlNode>().Select(f => f.InnerText).ToList();
			}

			if (newVersion)
				new NewVersionWindow { Owner = this }.ShowDialog();
		}

		private void ShowNews()
		{
			var settings = new CefSettings();
			settings.RegisterScheme(new CefCustomScheme { SchemeName = LocalSchemeHandlerFactory.SchemeName, SchemeHandlerFactory = new LocalSchemeHandlerFactory() });
			settings.RegisterScheme(new CefCustomScheme { SchemeName = ResourceSchemeHandlerFactory.SchemeName, SchemeHandlerFactory = new ResourceSchemeHandlerFactory() });
			Cef.Initialize(settings);

			// The FTP source mirrors the served News folder into the installation folder, the working folder of the updater;
			// with the web source the page stays on the web host (the request handler keeps InBrowserURL inside the browser).
			NewsHost.Content = new ChromiumWebBrowser
			{
				RequestHandler = new StandardRequestHandler(),
				LifeSpanHandler = new StandardLifeSpanHandler(),
				Address = Config.Update_Primary == "ftp" ? LocalSchemeHandlerFactory.SchemeName + "://News/index.html" : Config.Update_URL_WEB + "/News/index.html"
			};
		}

		private async void Update_Click(object sender, RoutedEventArgs e)
		{
			// Versions are handled one after another in tree order. An unticked version only gets
			// ShouldBeInstalled cleared and keeps its IsInstalled. First cannot miss, because
			// LoadVersionList adds every listed version to the config.
			foreach (var info in Categories.SelectMany(c => c.Versions))
			{
				var status = Config.Versions.First(v => v.Name == info.Name);
				status.ShouldBeInstalled = info.IsSelected;
				if (info.IsSelected)
					status.IsInstalled = await Source.DownloadUpdatesAsync(VersionFiles[info]);
			}
			Config.SerializeToXML(ConfigFile);
		}

		private void Language_Changed(object sender, SelectionChangedEventArgs e)
		{
			var language = LanguageBox.SelectedItem as LanguageModel;
			if (language == null)
				return;

			TranslationEngine.Engine.SetCulture(language.Culture);
			// Stored in the config, which is written at the next update or when the window closes.
			Config.Language = language.Culture.Name;
		}
	}
}
