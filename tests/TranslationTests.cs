/*
 * Tests the static translation engine in two ways: looking up program resource keys in the
 * invariant culture, including the fallback for an unknown key, and switching culture, which must
 * raise CultureChanged once and set the culture that new threads start with.
 */
using System;
using System.Globalization;
using System.Threading;
using item.FenriVo.Translation;
using Xunit;

namespace item.FenriVo.Tests
{
    // TranslatedString (a WPF DependencyObject) cannot run under Mono, whose WeakEventManager lacks
    // ProtectedAddHandler; the culture change is tested through the engine's CultureChanged, which
    // CultureEventManager delivers to every TranslatedString.
    [Collection("Translation")]
    public class ProgramTranslationTests
    {
        [Fact]
        public void KeysTranslateFromTheProgramResourcesAndMissingKeysFallBack()
        {
            TranslationEngine.Initialize();

            Assert.Equal("Test Drive", TranslationEngine.Engine.TranslateString("Title_TestDrive", CultureInfo.InvariantCulture));
            Assert.Equal("Package length: {0}", TranslationEngine.Engine.TranslateString("Text_PackageLength", CultureInfo.InvariantCulture));
            // An unknown key comes back as the key without its "Text_" prefix, not as an exception
            // or empty string.
            Assert.Equal("Unknown_Key", TranslationEngine.Engine.TranslateString("Text_Unknown_Key", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void CultureChangeIsAnnouncedAndReachesOtherThreads()
        {
            TranslationEngine.Initialize();
            var engine = TranslationEngine.Engine;
            // Both the process default and this thread's culture are saved so the finally block
            // can undo whatever SetCulture changed for later tests.
            var before = CultureInfo.DefaultThreadCurrentUICulture;
            var beforeThread = Thread.CurrentThread.CurrentUICulture;
            int raised = 0;
            engine.CultureChanged += (s, e) => raised++;
            try
            {
                engine.SetCulture(new CultureInfo("fr-FR"));

                CultureInfo seen = null;
                // A newly started thread takes DefaultThreadCurrentUICulture, so seen proves the
                // default was set; Join ensures the assignment finished before reading.
                var thread = new Thread(() => seen = Thread.CurrentThread.CurrentUICulture);
                thread.Start();
                thread.Join();

                Assert.Equal(1, raised);
                Assert.Equal("fr-FR", engine.CurrentCulture.Name);
                Assert.Equal("fr-FR", seen.Name);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = before;
                Thread.CurrentThread.CurrentUICulture = beforeThread;
            }
        }
    }
}
