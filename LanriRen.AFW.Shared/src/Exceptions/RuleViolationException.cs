/*
 * Gathers keyed rule violations into one exception. It can be built from a single key and message,
 * from a property selector or from a list of FluentValidation failures, and AddViolation appends
 * more later. Every constructor creates the list, so ViolationList is not null after construction.
 * Message is rebuilt from the list on each read, with one violation message per line. ToString
 * puts that text before the base exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using FluentValidation.Results;

namespace LanriRen.AFW.Shared.Exceptions
{
    /// <summary>
    ///     Gets trown when a object violates a domain-specific policy.
    /// </summary>
    public class RuleViolationException : Exception
    {
        /// <summary>
        ///     Gets the value that has collided a domain specific policy.
        /// </summary>
        public ViolationList ViolationList { get; private set; }

        public RuleViolationException()
        {
            ViolationList = new ViolationList();
        }

        public RuleViolationException(string key, string message)
        {
            ViolationList = new ViolationList();
            ViolationList.Add(new Violation(key, message));
        }

        public RuleViolationException(Expression<Func<object>> property, string message)
        {
            // The key becomes the selected member's name, so () => order.Total gives "Total"; a
            // value-type member arrives wrapped in a conversion, which ResolveMember unwraps.
            var key = ResolveMember(property);
            ViolationList = new ViolationList();
            ViolationList.Add(new Violation(key, message));
        }

        public RuleViolationException(IList<ValidationFailure> errors)
        {
            ViolationList = new ViolationList();
            // Each failure keeps its PropertyName as the key; an empty list gives an exception
            // with no violations.
            foreach (var validationFailure in errors)
            {
                var violation = new Violation(validationFailure.PropertyName, validationFailure.ErrorMessage);
                ViolationList.Add(violation);
            }
        }

        public void AddViolation(string key, string message)
        {
            ViolationList.Add(new Violation(key, message));
        }

        public override string Message
        {
            get
            {
                // Keys are left out of the text; an empty list yields an empty string.
                var sb = new StringBuilder();
                foreach (var violation in ViolationList)
                    sb.AppendLine(violation.Message);
                return sb.ToString();
            }
        }

        public override string ToString()
        {
            return Message + ":" + base.ToString();
        }

        /// <summary>
        /// Accepts a bare member access or a single conversion around one, which C# adds when a
        /// value-type member is returned as object; any other body type raises ArgumentException.
        /// </summary>
        private static string ResolveMember<T>(Expression<Func<T>> propertySelector)
        {
            if(propertySelector.Body is MemberExpression)
            {
                return (propertySelector.Body as MemberExpression).Member.Name;
            }

            if(propertySelector.Body is UnaryExpression)
            {
                return ((propertySelector.Body as UnaryExpression).Operand as MemberExpression).Member.Name;
            }
            
            throw new ArgumentException(string.Format("The expression of type {0} is not supported!", propertySelector.Body.GetType()));
        }
    }

    public class Violation
    {
        /// <summary>
        ///     Gets or sets the key of the violation.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        ///     Gets or sets the message that describes the broken policy.
        /// </summary>
        public string Message { get; set; }

        public Violation(string key, string message)
        {
            Key = key;
            Message = message;
        }
    }

    public class ViolationList : List<Violation>
    {
        public ViolationList()
        {
        }
    }
}
