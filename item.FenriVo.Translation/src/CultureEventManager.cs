/*
 * Routes the translation engine's CultureChanged to handlers that are held only weakly. Add and
 * Remove register handlers with the engine as the source. WeakEventManager subscribes to the
 * engine through StartListening when the first handler arrives and unsubscribes through
 * StopListening. OnCultureChanged passes each raise to DeliverEvent. TranslationEngine.Initialize
 * must run before any handler is added.
 */
using System;
using System.Windows;

namespace item.FenriVo.Translation
{
    /// <summary>
    /// Delivers the engine's CultureChanged to TranslatedStrings through weak references, so a
    /// TranslatedString does not stay alive only because the engine knows it.
    /// </summary>
    public class CultureEventManager : WeakEventManager
    {
        static CultureEventManager Instance
        {
            get
            {
                var type = typeof(CultureEventManager);

                // There is one manager for this type: it is created on first use and stored with
                // SetCurrentManager, so later calls find the same instance.
                var manager = (CultureEventManager)GetCurrentManager(type);
                if (manager == null)
                {
                    manager = new CultureEventManager();
                    SetCurrentManager(type, manager);
                }
                return manager;
            }
        }

        protected override void StartListening(object source)
        {
            // While the engine is not initialized, nothing is subscribed.
            if (TranslationEngine.Engine != null)
                TranslationEngine.Engine.CultureChanged += OnCultureChanged;
        }

        protected override void StopListening(object source)
        {
            if (TranslationEngine.Engine != null)
                TranslationEngine.Engine.CultureChanged -= OnCultureChanged;
        }

        private void OnCultureChanged(object sender, EventArgs args)
        {
            // The sender is the engine, which is the source the handlers were added for.
            DeliverEvent(sender, args);
        }

        public static void Add(EventHandler handler)
        {
            if (handler != null)
                Instance.ProtectedAddHandler(TranslationEngine.Engine, handler);
        }

        public static void Remove(EventHandler handler)
        {
            if (handler != null)
                Instance.ProtectedRemoveHandler(TranslationEngine.Engine, handler);
        }
    }
}
