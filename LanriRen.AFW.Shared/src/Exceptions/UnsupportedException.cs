/*
 * Exception type with the three standard constructors; LinqAnalyzer throws it for lambdas it
 * cannot walk and for non-interface types.
 */
using System;

namespace LanriRen.AFW.Shared.Exceptions
{
    public class UnsupportedException : Exception
    {
        public UnsupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public UnsupportedException(string message)
            : base(message)
        {
        }

        public UnsupportedException()
        {
        }
    }
}
