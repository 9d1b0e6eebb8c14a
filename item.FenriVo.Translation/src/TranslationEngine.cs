/*
 * Wraps the framework's translation engine as a process-wide singleton. Initialize feeds this
 * assembly's ResourceProvider into the framework, keeps the framework's engine, and re-raises its
 * CultureChanged from this object so that CultureEventManager can subscribe. Engine stays null
 * until Initialize runs, and TranslatedString and CultureEventManager check for that.
 */
using System;
using System.Globalization;
using LanriRen.AFW.Shared.Translation;
using AfwTranslation = LanriRen.AFW.Shared.Translation.Translation;

namespace item.FenriVo.Translation
{
    /// <summary>
    /// The program's translation engine: the framework's engine over this assembly's resources, so
    /// both read the same texts. A missing key falls back as the framework's engine does.
    /// </summary>
    public class TranslationEngine
    {
        public event EventHandler CultureChanged;
        private readonly ITranslationEngine _engine;

        public CultureInfo CurrentCulture
        {
            get { return _engine.CurrentCulture; }
        }

        private TranslationEngine()
        {
            AfwTranslation.Initialize(new ResourceProvider());
            _engine = AfwTranslation.Engine;
            _engine.CultureChanged += (sender, e) => OnCultureChanged();
        }

        public void SetCulture(CultureInfo culture)
        {
            // Threads whose UI culture was not set explicitly then also use the chosen culture.
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            _engine.SetCulture(culture);
        }

        public string TranslateString(string key)
        {
            // The culture is read from the framework engine, so it follows SetCulture.
            return TranslateString(key, CurrentCulture);
        }

        public string TranslateString(string key, CultureInfo culture)
        {
            return _engine.TranslateString(key, culture);
        }

        private void OnCultureChanged()
        {
            CultureChanged?.Invoke(this, new EventArgs());
        }

        public static TranslationEngine Engine { get; private set; }

        public static void Initialize()
        {
            Engine = new TranslationEngine();
        }
    }
}
