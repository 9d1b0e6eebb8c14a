/*
 * Carries a composite format string, its arguments and the culture to format with; the structured
 * AfwLogger.Log passes the message ones on to NLog and formats the context ones itself with
 * string.Format.
 */
namespace LanriRen.AFW.Core.Logging
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;

    /// <summary>
    /// Enables to log messages with structured message body streams.
    /// </summary>
    public class MessageParameters
    {
        private string _message = string.Empty;

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Defaults to the UI culture of the thread creating the instance, captured at
        /// construction.
        /// </summary>
        private IFormatProvider _formatProvider = System.Threading.Thread.CurrentThread.CurrentUICulture;

        public IFormatProvider FormatProvider
        {
            get { return _formatProvider; }
            set { _formatProvider = value; }
        }

        private List<object> _arguments = new List<object>();

        public List<object> Arguments
        {
            get { return _arguments; }
            set { _arguments = value ?? new List<object>(); }
        }

        public MessageParameters() { }

        public MessageParameters(string message)
        {
            this._message = message;
        }

        /// <summary>
        /// A null args array becomes an empty list, so a call such as ("text", null) yields no
        /// arguments rather than one null argument.
        /// </summary>
        public MessageParameters(string message, params object[] args)
        {
            this._message = message;
            this._arguments = args != null ? args.ToList() :
                                             new List<object>();
        }

        public MessageParameters(IFormatProvider formatProvider, string message, params object[] args)
        {
            this._message = message;
            this._arguments = args != null ? args.ToList() :
                                             new List<object>();
            this._formatProvider = formatProvider;
        }
    }
}
