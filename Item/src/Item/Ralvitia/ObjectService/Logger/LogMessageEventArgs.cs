using System;

namespace Item.Ralvitia.ObjectService.Logger
{
    /// <summary>
    /// Provides data for the log message events.
    /// </summary>
    public class LogMessageEventArgs
    {
        /// <summary>
        /// The code of the error which occured
        /// </summary>
        public int ErrorCode;

        /// <summary>
        /// Specifies the event type of the event
        /// </summary>
        public LogType EventType;

        /// <summary>
        /// The text that should be logged.
        /// </summary>
        public String Message;

        /// <summary>
        /// If an <see cref="Exception"/> occured, this contains the exception object.
        /// </summary>
        public Exception Exception;

        /// <summary>
        /// Whether this event should be reported to the user.
        /// </summary>
        public Boolean ReportToUser;

        /// <summary>
        /// Gets the timestamp of when the event happened.
        /// </summary>
        public DateTime Timestamp = DateTime.UtcNow;
    }
}
