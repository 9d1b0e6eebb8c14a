/*
 * Describes a subscription to one ComObjectType at an interval in milliseconds, optionally with
 * history. The internal fields hold the last update time, the resolved SObject and the queued
 * SubscriptionDataPoint samples.
 */
using System;
using System.Collections.Generic;

namespace TelnoTor
{
    public class SubscriptionRequest
    {
        public ComObjectType ComObject;
        public double IntervalInMS;
        public bool SendHistory;
        internal DateTime LastUpdated;
        internal SObject ComObjectPtr;
        internal Queue<SubscriptionDataPoint> History = new Queue<SubscriptionDataPoint>();
    }

    public class SubscriptionDataPoint
    {
        public ComObjectType ComObject;
        public DateTime Time;
        public double Value;
    }
}
