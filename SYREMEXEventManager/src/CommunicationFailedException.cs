/*
 * Exception describing an invalid answer while reading a KO object, naming that object in its
 * message.
 */
namespace SYREMEXEventManager
{
    public class CommunicationFailedException : CommunicationException
    {
        /// <summary>
        /// An undefined KO value makes Enum.GetName return null, which string.Format renders as
        /// empty, leaving 'KO.' in the message.
        /// </summary>
        public CommunicationFailedException(KO objectId, System.Exception innerException) : base(string.Format("An invalid answer was returned while reading 'KO.{0}'.", System.Enum.GetName(typeof(KO), objectId)), objectId, innerException) { }
        public CommunicationFailedException(KO objectId) : this(objectId, null) { }
    }
}
