/*
 * Exception for an error code and text reported while reading or writing a KO object.
 */
using System;
namespace SYREMEXEventManager
{
    public class CommunicationErrorException : CommunicationException
    {
        public CommunicationErrorException(KO objectId, int errorCode, String errortext)
            : base(string.Format("The error code '{0}' was returned while reading or writing 'KO.{1}': '{2}'", errorCode, Enum.GetName(typeof(KO), objectId), errortext), objectId)
        {
            this.ErrorCode = errorCode;
        }
    }
}
