/*
 * Abstract base for communication failures that records which KO object was involved; derived
 * classes supply the message and may add an error code.
 */
using System;
namespace SYREMEXEventManager
{
    /// <summary>
    /// Represents errors raised during communication
    /// </summary>
    public abstract class CommunicationException : ApplicationException
    {
        public KO ObjectId { get; private set; }

        /// <summary>
        /// Stays 0 unless a derived class assigns it.
        /// </summary>
        public int ErrorCode { get; protected set; }

        protected CommunicationException(String message, KO objectId, Exception innerException)
            : base(message, innerException)
        {
            ObjectId = objectId;
        }

        protected CommunicationException(String message, KO objectId)
            : this(message, objectId, null)
        {
        }
    }
}
