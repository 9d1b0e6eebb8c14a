/*
 * Internal event payload holding one KO id, set at construction and read-only to handlers.
 */
using SYREMEXEventManager;
using System;

namespace item.FenriVo.Interop
{
    internal class ObjectIdEventArgs : EventArgs
    {
        public KO ObjectId { get; private set; }

        internal ObjectIdEventArgs(KO objectId)
        {
            ObjectId = objectId;
        }
    }
}
