using System;
using System.Linq.Expressions;

namespace LanriRen.AFW.Shared.Exceptions
{
    public static class ErrorHandlingExtensions
    {
        /// <summary>
        /// Throws the object if it violates the specified policy.
        /// preconditions:
        /// <code>policy != null && message != null</code>
        /// postconditions:
        /// <code>policy(value) == true</code>
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="value">The object to check.</param>
        /// <param name="policy">The policy to use.</param>
        /// <param name="message">The message to display if the object violates the specified policy (optional).</param>
        /// <returns>The value itself.</returns>
        /// <exception cref="PolicyException">
        /// Gets thrown when object violates policy.
        /// </exception>
        public static T ThrowIfViolates<T>(this T value, Predicate<T> policy, string message)
        {
            // A null policy throws NullReferenceException here. Example: value 5 and message "must
            // be positive" give "5: must be positive". A null value formats as empty, giving ":
            // must be positive".
            if (!policy.Invoke(value))
                throw new PolicyException(string.Format("{0}: {1}", value, message));

            // Returning the value lets a check sit inline, e.g. _x = x.ThrowIfViolates(...).
            return value;
        }

        /// <summary>
        /// Throws if object is null.
        /// preconditions:
        /// <code>value != null</code>
        /// postconditions:
        /// <code>value != null</code>
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="variableName">The name of the variable (just for the message).</param>
        /// <returns>The value itself.</returns>
        public static T ThrowIfNull<T>(this T value, string variableName) where T : class
        {
            // Throws NullReferenceException, not ArgumentNullException, so callers catching
            // ArgumentException won't see it.
            if (value == null)
                throw new NullReferenceException(string.Format("Value is Null: {0}", variableName));

            return value;
        }

        /// <summary>
        /// Throws if string is null or is empty.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="variableName">The name of the variable.</param>
        /// <param name="message">An optional message.</param>
        /// <returns>The value itself.</returns>
        public static string ThrowIfNullOrEmpty(this string value, string variableName, string message = null)
        {
            // Ich habe absichtlich kein Code-Contract verwendet, da dieser in Verbindung mit Unit-Tests
            // ein Problem verursacht.
            if(value == null || value.Trim().Length == 0)
                throw new ArgumentNullException(variableName, message ?? "Argument may not be null or empty!");

            // The check trims first, so whitespace-only strings are rejected too. The value comes
            // back untrimmed.
            return value;
        }

        /// <summary>
        /// Throws if object is null.
        /// preconditions:
        /// <code>value != null</code>
        /// postconditions:
        /// <code>value != null</code>
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="variableName">The name of the variable (just for the message).</param>
        /// <returns>The value itself.</returns>
        public static Guid ThrowIfNull(this Guid value, string variableName)
        {
            // Guid is a struct, so this overload handles it and treats Guid.Empty as the "null"
            // value.
            if (value == Guid.Empty)
                throw new NullReferenceException(string.Format("Value is Null-Guid: {0}", variableName));

            return value;
        }
    }
}
