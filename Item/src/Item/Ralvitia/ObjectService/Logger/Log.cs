using System;
using System.Reflection;
using log4net;

namespace Item.Ralvitia.ObjectService.Logger
{
    /// <summary>
    /// Gives access to the logging framework.
    /// </summary>
    public static class Log
    {
        #region Fields

        /// <summary>
        /// Gets the static logger object.
        /// </summary>
        private static ILog logger;

        #endregion


        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Initialize()
        {
            // A type of this assembly, so the logger uses the repository that this assembly's
            // XmlConfigurator attribute (logger.xml) configures.
            var calling_type = typeof(Log);
            // Only the first call creates the logger. All log methods throw until Initialize has
            // run.
            if (logger == null)
                logger = LogManager.GetLogger(calling_type);
        }

        /// <summary>
        /// Writes a log on the fatal level.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Fatal(object message)
        {
            logger.Fatal(message);
        }

        /// <summary>
        /// Writes a log on the fatal level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public static void Fatal(object message, Exception exception)
        {
            logger.Fatal(message, exception);
        }

        /// <summary>
        /// Writes a log on the error level.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Error(object message)
        {
            logger.Error(message);
        }

        /// <summary>
        /// Writes a log on the error level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public static void Error(object message, Exception exception)
        {
            logger.Error(message, exception);
        }

        /// <summary>
        /// Writes a log on the warning level.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Warn(object message)
        {
            logger.Warn(message);
        }

        /// <summary>
        /// Writes a log on the warning level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public static void Warn(object message, Exception exception)
        {
            logger.Warn(message, exception);
        }

        /// <summary>
        /// Writes a log on the information level.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Info(object message)
        {
            logger.Info(message);
        }

        /// <summary>
        /// Writes a log on the information level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public static void Info(object message, Exception exception)
        {
            logger.Info(message, exception);
        }

        /// <summary>
        /// Writes a log on the debug level.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Debug(object message)
        {
            logger.Debug(message);
        }

        /// <summary>
        /// Writes a log on the debug level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public static void Debug(object message, Exception exception)
        {
            logger.Debug(message, exception);
        }
    }
}
