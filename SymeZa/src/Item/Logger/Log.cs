using log4net;
using log4net.Repository.Hierarchy;
using System;
using System.Linq;
using System.Reflection;

namespace Item.Logger
{
	/// <summary>
	/// Event argument class to report a log message to.
	/// </summary>
	public class LogMessageEventArgs
	{
		/// <summary>
		/// Error code of the event.
		/// </summary>
		public int ErrorCode;

		/// <summary>
		/// The time the message was logged.
		/// </summary>
		public DateTime Timestamp = DateTime.UtcNow;

		/// <summary>
		/// Log type of the event
		/// </summary>
		public LogType EventType;

		/// <summary>
		/// A message string.
		/// </summary>
		public string Message;

		/// <summary>
		/// The exception which might have occurred.
		/// </summary>
		public Exception Exception;

		/// <summary>
		/// Whether the message should be reported to the user.
		/// </summary>
		public bool ReportToUser;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LogMessageEventArgs()
		{
		}
	}

	/// <summary>
	/// This class is a middleware for the open source project log4net for the purpose to
	/// have a single point of failure when unknown loggings occur.
	/// </summary>
	public static class Log
	{
		/// <summary>
		/// Stays null until Initialize runs; every log method below dereferences it, so calling one
		/// earlier throws NullReferenceException.
		/// </summary>
		private static ILog logger = null;

		/// <summary>
		/// Initialize the log4net framework
		/// </summary>
		public static void Initialize()
		{
			// Get the type used to name the logger.
			var callingType = Assembly.GetEntryAssembly().GetType();

			// Set the logging engine from initiializer.
			if (logger == null)
			{
				// Only the first call creates the logger; later calls keep the existing one, so
				// repeating Initialize has no effect.
				logger = LogManager.GetLogger(callingType);
			}
		}

		#region Log Methods

		/// <summary>
		/// These wrappers pass straight through to log4net, so level filtering and output targets
		/// come from the log4net configuration, not from this class.
		/// </summary>
		public static void Fatal(object message)
		{
			logger.Fatal(message);
		}

		public static void Fatal(object message, Exception exception)
		{
			logger.Fatal(message, exception);
		}

		public static void Error(object message)
		{
			logger.Error(message);
		}
		public static void Error(object message, Exception exception)
		{
			logger.Error(message, exception);
		}

		public static void Warn(object message)
		{
			logger.Warn(message);
		}

		public static void Warn(object message, Exception exception)
		{
			logger.Warn(message, exception);
		}

		public static void Info(object message)
		{
			logger.Info(message);
		}

		public static void Info(object message, Exception exception)
		{
			logger.Info(message, exception);
		}

		public static void Debug(object message)
		{
			logger.Debug(message);
		}

		public static void Debug(object message, Exception exception)
		{
			logger.Debug(message, exception);
		}

		#endregion Log Methods

	}
}
