/*
 * Defines the exceptions thrown when talking to the controller fails, and each one records the
 * ComObjectType of the object being read or written. SObject.ReadKObject and WriteKObject pick one
 * of them from the device's return code: no answer, an unexpected answer on a read, an unexpected
 * answer on a write, or an error code reported with text. Every message names the object as 'KO.'
 * followed by its enum name.
 */
namespace TelnoTor {
    public abstract class CommunicationException : System.ApplicationException {
        public ComObjectType ObjectId { get; private set; }
        /// <summary>
        /// ErrorCode stays at its default value in every subclass except
        /// CommunicationErrorException, whose constructor is the only one that sets it.
        /// </summary>
        public ComError ErrorCode { get; protected set; }
        protected CommunicationException(string message, ComObjectType objectId, System.Exception innerException) : base(message, innerException) {
            ObjectId = objectId;
        }
        protected CommunicationException(string message, ComObjectType objectId) : this(message, objectId, null) { }
    }

    public class CommunicationNoAnswerException : CommunicationException {
        /// <summary>
        /// System.Enum.GetName returns null for a value that has no named member, so the message
        /// then shows just 'KO.'.
        /// </summary>
        public CommunicationNoAnswerException(ComObjectType objectId, System.Exception innerException)
            : base("The controller didn't answer while reading 'KO." + System.Enum.GetName(typeof(ComObjectType), objectId) + "'." , objectId, innerException) {}
        public CommunicationNoAnswerException(ComObjectType objectId) : this(objectId, null) { }
    }
    public class CommunicationFailedException : CommunicationException {
        public CommunicationFailedException(ComObjectType objectId, System.Exception innerException)
            : base("An invalid answer was returned while reading 'KO." + System.Enum.GetName(typeof(ComObjectType), objectId) + "'.", objectId, innerException) {}
        public CommunicationFailedException(ComObjectType objectId) : this(objectId, null) { }
    }
    public class CommunicationWriteFailedException : CommunicationException {
        public CommunicationWriteFailedException(ComObjectType objectId, System.Exception innerException)
            : base("An invalid answer was returned while writing 'KO." + System.Enum.GetName(typeof(ComObjectType), objectId) + "'.", objectId, innerException) {}
        public CommunicationWriteFailedException(ComObjectType objectId) : this(objectId, null) { }
    }
    public class CommunicationErrorException : CommunicationException {
        /// <summary>
        /// The errorCode is concatenated directly, so the message shows the enum's name, or its
        /// number if the value has no name. This constructor takes no inner exception.
        /// </summary>
        public CommunicationErrorException(ComObjectType objectId, ComError errorCode, string errortext)
            : base("The error code '" + errorCode + "' was returned while reading or writing 'KO." + System.Enum.GetName(typeof(ComObjectType), objectId) + "': '" + errortext + "'", objectId) {
                ErrorCode = errorCode;
        }
    }
}
