using System;

namespace LanriRen.AFW.Shared.Exceptions
{
    /// <summary>
    /// Gets thrown if a policy failes.
    /// </summary>
    public class PolicyException : Exception
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PolicyException"/> class.
        /// </summary>
        public PolicyException()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PolicyException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public PolicyException(string message)
            : base(message)
        {
        }
    }
}
