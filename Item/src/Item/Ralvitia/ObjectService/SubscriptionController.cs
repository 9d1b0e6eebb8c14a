/*
 * Describes a subscription to one object at an interval, optionally with history, and the
 * timestamped samples it yields; the internal fields are bookkeeping hidden from other assemblies.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Item.Ralvitia.ObjectService
{
    public class SubscriptionRequest
    {
        public ComObjectType ComObject;
        public double IntervalInMS;

        public bool SendHistory;

        internal DateTime LastUpdated;
        internal ComObject ComObjectPtr;
        internal Queue<SubscriptionDataPoint> History = new Queue<SubscriptionDataPoint>();
    }

    public class SubscriptionDataPoint
    {
        public ComObjectType ComObject;
        public DateTime Time;
        public double Value;
    }
}
