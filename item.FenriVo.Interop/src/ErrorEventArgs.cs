/*
 * Wraps an exception for handlers; only this assembly can construct it.
 */
using System;

namespace item.FenriVo.Interop
{
    public class ErrorEventArgs
    {
        public Exception Error { get; private set; }

        internal ErrorEventArgs(Exception error)
        {
            Error = error;
        }
    }
}
