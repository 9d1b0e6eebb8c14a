using System;
using System.Windows;

namespace item.Translation
{
	/// <summary>
	/// Routes the engine's CultureChanged to subscribers through weak references, so a subscribed
	/// TranslatedString can be collected without unsubscribing.
	/// </summary>
	public class CultureEventManager : WeakEventManager
	{
		/// <summary>
		/// Created lazily on first use and registered with the base class, so every later Add and
		/// Remove goes through the same manager.
		/// </summary>
		static CultureEventManager Instance
		{
			get
			{
				var type = typeof(CultureEventManager);

				var manager = (CultureEventManager)GetCurrentManager(type);
				if (manager == null)
				{
					manager = new CultureEventManager();
					SetCurrentManager(type, manager);
				}
				return manager;
			}
		}

		/// <summary>
		/// Subscribes only if an engine exists, so TranslationEngine.Initialize must run before the
		/// first Add or no culture change is delivered.
		/// </summary>
		protected override void StartListening(object source)
		{
			// attach to the weakly-referenced instance
			// when presentation changes is triggered we may receive the event
			if (TranslationEngine.Engine != null)
				TranslationEngine.Engine.CultureChanged += OnCultureChanged;
		}

		protected override void StopListening(object source)
		{
			// detach from the weakly-referenced instance
			if (TranslationEngine.Engine != null)
				TranslationEngine.Engine.CultureChanged -= OnCultureChanged;
		}

		private void OnCultureChanged(object sender, EventArgs args)
		{
			// received language changed event from translation provider, deliver it to
			// listeners
			DeliverEvent(sender, args);
		}

		//----------
		// public API

		public static void Add(EventHandler handler)
		{
			var tp = TranslationEngine.Engine;

			// Make sure the handler is not null, the manager needs a valid target
			// to connect the event to.
			if(handler != null)
			Instance.ProtectedAddHandler(tp, handler);
		}

		public static void Remove(EventHandler handler)
		{
			var tp = TranslationEngine.Engine;

			// Make sure the handler is not null
			if (handler != null)
			Instance.ProtectedRemoveHandler(tp, handler);
		}
	}
}
