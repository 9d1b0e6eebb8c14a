/*
 * Turns public raise calls into internal events for this assembly's subscribers: RaiseStateChanged
 * fires ObjectChanged and RaiseUnitChanged fires UnitChanged, each passing the KO in new args.
 */
using SYREMEXEventManager;
using System;

namespace item.FenriVo.Interop
{
	public class EventManager : IEventManager
	{
		internal event EventHandler<ObjectIdEventArgs> ObjectChanged;
		internal event EventHandler<ObjectIdEventArgs> UnitChanged;

		private void OnObjectChanged(KO objectId)
		{
			var args = new ObjectIdEventArgs(objectId);

			// With no subscribers the call does nothing.
			if (ObjectChanged != null)
			{
				ObjectChanged(this, args);
			}
		}

		private void OnUnitChanged(KO objectId)
		{
			var args = new ObjectIdEventArgs(objectId);

			if (UnitChanged != null)
			{
				UnitChanged(this, args);
			}
		}

		public void RaiseStateChanged(KO objectId)
		{
			OnObjectChanged(objectId);
		}

		public void RaiseUnitChanged(KO objectId)
		{
			OnUnitChanged(objectId);
		}
	}
}
