/*
 * Reads member and method metadata out of lambda expression trees so callers can get names from
 * lambdas. The public resolvers go through two private helpers: one strips conversions and
 * requires a member access, the other requires a method call as the body. ResolveInvolvedMembers
 * walks a whole tree and gathers the members it touches. The obsolete helpers test type relations
 * by reflection and compare values null-aware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using LanriRen.AFW.Shared.Exceptions;

namespace LanriRen.AFW.Shared
{
    public static class LinqAnalyzer
    {
        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            return GetMemberExpression(expression).Member.Name;
        }

        public static string GetPropertyName<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression)
        {
            return GetMemberExpression(expression).Member.Name;
        }

        public static MemberInfo ResolveMember<T, TValue>(Expression<Func<T, TValue>> expression)
        {
            return GetMemberExpression(expression).Member;
        }

        public static MemberInfo ResolveMember<T>(Expression<Func<T>> expression)
        {
            return GetMemberExpression(expression).Member;
        }

        /// <summary>
        /// Every nested unary node is unwrapped first, so x =&gt; (object)x.Count, where the int is
        /// boxed in a Convert node, still yields Count.
        /// </summary>
        private static MemberExpression GetMemberExpression(LambdaExpression targetExpression)
        {
            Expression expression;
            expression = targetExpression.Body;
            while (expression is UnaryExpression)
                expression = (expression as UnaryExpression).Operand;
            if (expression is MemberExpression)
                return expression as MemberExpression;
            throw new ArgumentException("No member expression found!");
        }

        public static MethodInfo ResolveMethod<T, TValue>(Expression<Func<T, TValue>> expression)
        {
            return GetMethodExpression(expression).Method;
        }

        public static MethodInfo ResolveMethod<T>(Expression<Action<T>> expression)
        {
            return GetMethodExpression(expression).Method;
        }

        /// <summary>
        /// Only a call at the top of the body counts: x =&gt; x.Name.Trim() yields Trim, but x
        /// =&gt; (object)x.GetHashCode() fails because the Convert node is not unwrapped here.
        /// </summary>
        private static MethodCallExpression GetMethodExpression(LambdaExpression expression)
        {
            var body = expression.Body;
            if (body is MethodCallExpression)
                return body as MethodCallExpression;
            throw new ArgumentException("No method expression found!");
        }

        /// <summary>
        /// Walks depth-first, left operand before right and a member's owner before the member, so
        /// x =&gt; x.Order.Total &gt; 5 gives Order then Total; constants, parameters and other
        /// node kinds add nothing, and a null expression gives an empty list.
        /// </summary>
        public static IList<MemberInfo> ResolveInvolvedMembers(Expression expression)
        {
            var members = new List<MemberInfo>();
            try
            {
                if (expression == null)
                    return members;

                if (expression is LambdaExpression)
                {
                    var lambdaExpression = (LambdaExpression) expression;
                    members.AddRange(ResolveInvolvedMembers(lambdaExpression.Body));
                }
                else if (expression is BinaryExpression)
                {
                    var binaryExpression = (BinaryExpression) expression;
                    members.AddRange(ResolveInvolvedMembers(binaryExpression.Left));
                    members.AddRange(ResolveInvolvedMembers(binaryExpression.Right));
                }
                else if (expression is MemberExpression)
                {
                    var memberExpression = (MemberExpression) expression;
                    // Recursing into the owner first collects the whole chain; for a static member
                    // the owner is null and adds nothing.
                    members.AddRange(ResolveInvolvedMembers(memberExpression.Expression));
                    members.Add(memberExpression.Member);
                }
                else if (expression is UnaryExpression)
                {
                    var unaryExpression = (UnaryExpression) expression;
                    members.AddRange(ResolveInvolvedMembers(unaryExpression.Operand));
                }
                else if (expression is MethodCallExpression)
                {
                    var callExpression = (MethodCallExpression) expression;
                    // Only the arguments are walked, not the object the method is called on, so x
                    // => x.Name.StartsWith(x.Prefix) yields only Prefix.
                    foreach (var arg in callExpression.Arguments)
                        members.AddRange(ResolveInvolvedMembers(arg));
                }
            }
            catch (Exception e)
            {
                throw new UnsupportedException("This lambda expression is not supported!", e);
            }
            // Distinct drops repeated MemberInfo entries, so x => x.A + x.A lists A once.
            return members.Distinct().ToList();
        }

        [Obsolete]
        internal static bool DoesClassInheritFrom(Type classType, System.Type interfaceType)
        {
            if (!interfaceType.IsInterface)
                throw new UnsupportedException(string.Format("Type \"{0}\" is no valid interface!", interfaceType));
            var interfaces = classType.GetInterfaces();
            return interfaces.Contains(interfaceType);
        }

        [Obsolete]
        public static bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof (object))
            {
                // Generic types are compared as open definitions, so List<> matches a type
                // deriving from List<int>; the loop stops before object, so typeof(object) as
                // generic gives false.
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        [Obsolete]
        public static bool IsDifferent(object a, object b)
        {
            // Two nulls count as equal and a single null as different; otherwise a.Equals(b)
            // decides, so boxed 1 and 1L differ.
            if (a == null && b == null)
                return false;
            if (a == null && b != null)
                return true;
            if (a != null && b == null)
                return true;
            return !a.Equals(b);
        }
    }
}
