/*
 * Reads lambda expression trees to find which property, field or method they refer to. The member
 * helpers strip conversion nodes and take the last member in the access chain. The method helpers
 * require a call as the body. ResolveInvolvedMembers walks a whole expression recursively to
 * collect the members it touches. The remaining obsolete helpers check type inheritance and
 * compare two objects for inequality.
 */
namespace LanriRen.AFW.Shared
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Reflection;

	using LanriRen.AFW.Shared.Exceptions;

	public static class LinqAnalyzer
	{
		#region Get Member Infos

		/// <summary>
		/// Works for value-typed members too: x =&gt; x.Age is wrapped in a conversion to object,
		/// which GetMemberExpression strips. Only the last member counts, so x =&gt; x.Address.City
		/// gives "City".
		/// </summary>
		public static String GetPropertyName<T>(Expression<Func<T, object>> expression)
		{
			MemberExpression memberExpression = GetMemberExpression(expression);
			return memberExpression.Member.Name;
		}

		public static String GetPropertyName<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression)
		{
			MemberExpression memberExpression = GetMemberExpression(expression);
			return memberExpression.Member.Name;
		}

		public static MemberInfo ResolveMember<T, TValue>(Expression<Func<T, TValue>> expression)
		{
			MemberExpression memberExpression = GetMemberExpression(expression);
			return memberExpression.Member;
		}

		public static MemberInfo ResolveMember<T>(Expression<Func<T>> expression)
		{
			MemberExpression memberExpression = GetMemberExpression(expression);
			return memberExpression.Member;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Strips any number of unary nodes, such as nested conversions, before requiring a member
		/// access; a method call or constant body throws ArgumentException.
		/// </summary>
		private static MemberExpression GetMemberExpression(LambdaExpression targetExpression)
		{
			Expression tmpExpression = targetExpression.Body;

			while (tmpExpression is UnaryExpression)
			{
				UnaryExpression unaryExpr = tmpExpression as UnaryExpression;
				tmpExpression = unaryExpr.Operand;
			}

			if (tmpExpression is MemberExpression)
			{
				return tmpExpression as MemberExpression;
			}
			else
			{
				throw new ArgumentException("No member expression found!");
			}
		}

		#endregion

		#region Get Method Infos

		public static MethodInfo ResolveMethod<T, TValue>(Expression<Func<T, TValue>> expression)
		{
			MethodCallExpression methodExpression = GetMethodExpression(expression);
			return methodExpression.Method;
		}

		public static MethodInfo ResolveMethod<T>(Expression<Action<T>> expression)
		{
			MethodCallExpression methodExpression = GetMethodExpression(expression);
			return methodExpression.Method;
		}
		#endregion

		#region Helpers

		/// <summary>
		/// No unwrapping here, so the body must be the call itself; a value-returning call boxed to
		/// object by the delegate type arrives as a conversion node and throws.
		/// </summary>
		private static MethodCallExpression GetMethodExpression(LambdaExpression expression)
		{
			Expression tmpExpression = expression.Body;

			if (tmpExpression is MethodCallExpression)
			{
				return tmpExpression as MethodCallExpression;
			}
			else
			{
				throw new ArgumentException("No method expression found!");
			}
		}
		#endregion

        /// <summary>
        /// Recursion covers lambdas, binary and unary operators, member accesses and method-call
        /// arguments. Other nodes, such as constants, parameters and the instance a method is
        /// called on, add nothing. For (x, y) =&gt; x.Order.Total &gt; y.Limit it yields Order,
        /// Total and Limit. Duplicates are removed, null gives an empty list, and any exception is
        /// wrapped in UnsupportedException.
        /// </summary>
        public static IList<System.Reflection.MemberInfo> ResolveInvolvedMembers(Expression expression)
        {
            List<System.Reflection.MemberInfo> involvedMembers = new List<System.Reflection.MemberInfo>();

            try
            {
                if (expression == null) { return involvedMembers; }

                if (expression is LambdaExpression)
                {
                    LambdaExpression lambdaExpression = expression as LambdaExpression;
                    involvedMembers.AddRange(LinqAnalyzer.ResolveInvolvedMembers(lambdaExpression.Body));
                }
                else if (expression is BinaryExpression)
                {
                    BinaryExpression binaryExpression = expression as BinaryExpression;
                    involvedMembers.AddRange(LinqAnalyzer.ResolveInvolvedMembers(binaryExpression.Left));
                    involvedMembers.AddRange(LinqAnalyzer.ResolveInvolvedMembers(binaryExpression.Right));
                }
                else if (expression is MemberExpression)
                {
                    MemberExpression memberExpression = expression as MemberExpression;
                    involvedMembers.AddRange(LinqAnalyzer.ResolveInvolvedMembers(memberExpression.Expression));
                    involvedMembers.Add(memberExpression.Member);
                }
                else if (expression is UnaryExpression)
                {
                    UnaryExpression unaryExpression = expression as UnaryExpression;
                    involvedMembers.AddRange(LinqAnalyzer.ResolveInvolvedMembers(unaryExpression.Operand));
                }
                else if (expression is MethodCallExpression)
                {
                    MethodCallExpression methodCallExpression = expression as MethodCallExpression;
                    foreach (Expression arg in methodCallExpression.Arguments)
                    {
                        involvedMembers.AddRange(LinqAnalyzer.ResolveInvolvedMembers(arg));
                    }
                }
            }
            catch (Exception e)
            {
                throw new UnsupportedException("This lambda expression is not supported!", e);
            }

            return involvedMembers.Distinct().ToList();
        }

        [Obsolete]
        #region Verify that type inherits from interface or another class
        internal static bool DoesClassInheritFrom(Type classType, Type interfaceType)
        {
            // interfaceType must be an interface, otherwise UnsupportedException; the check covers
            // every interface classType implements, including inherited ones.
            if (!interfaceType.IsInterface)
            {
                string msg = "Type \"{0}\" is no valid interface!";
                throw new UnsupportedException(string.Format(msg, interfaceType));
            }

            return classType.GetInterfaces().Contains(interfaceType);
        }

        /// <summary>
        /// Verifies if a generic type has a super type (base cass) thats a generic type that has the same base class as the generic value type.
        /// </summary>
        /// <param name="generic">A generic base type (non-closed generic type)</param>
        /// <param name="toCheck">Any closed generic type</param>
        /// <returns>True if it inherits from the same generic type as the generic specified before</returns>
        [Obsolete]
        public static bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            // Walks from toCheck itself up the base-class chain, comparing open generic
            // definitions: List<> against List<int> is true at the first step. Interfaces are
            // never considered.
            while (toCheck != null && toCheck != typeof(object))
            {
                Type cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }
        #endregion

        [Obsolete]
        public static bool IsDifferent(Object a, Object b)
		{
			// Two nulls are equal and one null differs; otherwise a.Equals(b) decides, so
			// IsDifferent(1, 1L) is true because a boxed int does not equal a boxed long.
			if (a == null && b == null)
			{
				return false;
			}

			if (a == null && b != null)
			{
				return true;
			}

			if (a != null && b == null)
			{
				return true;
			}

			return !a.Equals(b);
		}
	}
}
