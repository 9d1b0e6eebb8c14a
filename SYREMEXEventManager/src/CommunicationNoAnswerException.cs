/*
 * Exception describing a controller that gave no answer to a read of a KO object, with the object
 * named in the message.
 */
namespace SYREMEXEventManager
{
    public class CommunicationNoAnswerException : CommunicationException
    {
        public CommunicationNoAnswerException(KO objectId, System.Exception innerException) : base(string.Format("The controller didn't answer while reading 'KO.{0}'.", System.Enum.GetName(typeof(KO), objectId)), objectId, innerException) { }
        /// <summary>
        /// Chains to the two-argument constructor with a null inner exception.
        /// </summary>
        public CommunicationNoAnswerException(KO objectId) : this(objectId, null) { }
    }
}
