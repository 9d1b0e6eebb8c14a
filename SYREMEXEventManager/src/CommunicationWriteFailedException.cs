/*
 * Exception describing an invalid answer to a write of a KO object; its message uses the KO
 * member's name.
 */
namespace SYREMEXEventManager
{
    public class CommunicationWriteFailedException : CommunicationException
    {
        public CommunicationWriteFailedException(KO objectId, System.Exception innerException) : base(string.Format("An invalid answer was returned while writing 'KO.{0}'.", System.Enum.GetName(typeof(KO), objectId)), objectId, innerException) { }
        /// <summary>
        /// Chains to the two-argument constructor with a null inner exception.
        /// </summary>
        public CommunicationWriteFailedException(KO objectId) : this(objectId, null) { }
    }
}
