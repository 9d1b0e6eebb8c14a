/*
 * Wraps an NLog Logger and writes each entry as a LogEventInfo with optional "User" and "Context"
 * properties. The public LogDebug, LogInfo, LogWarning and LogError overloads all end in the
 * plain-string Log. The exception overload turns an exception into its message chain, with the
 * stack trace as context. The expression-based Log evaluates each lambda and names it after its
 * member path. It renders the value through BuildParameterValue, which recurses into collections
 * and readable properties until the element or depth limits stop it. Instances come only from the
 * static Create methods, since the constructor is private.
 */
namespace LanriRen.AFW.Core.Logging
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Reflection;
    using global::System.Text;

    using NLog;

    /// <summary>
    /// Wrapper class for the logging framework NLog. This wrapper brings more convenience
    /// to the logging framework just by changing the logging statements in code.
    /// </summary>
    public sealed class AfwLogger
    {
        /// <summary>
        /// Obtained by name in the constructor; its Name becomes the logger name of every
        /// LogEventInfo built here.
        /// </summary>
        private Logger _wrappedLogger;

        #region Logging for method with several parameters
        /// <summary>
        /// Dictionary to define parameter that need a certain ToString() method to be presented in the log file. Example:
        /// 
        /// _typeToStringDict.Add(typeof(SomeDerivedTypeFromIEnumerable), delegate(object enumerable)
        /// {
        ///   StringBuilder sb = new StringBuilder();
        ///   foreach (object o in (IEnumerable)enumerable)
        ///     sb.Append(o.DisplayValue());
        ///   return sb.ToString();  
        /// });        
        /// </summary>
        private Dictionary<Type, Func<object, string>> _typeToStringDict;

        /// <summary>
        /// Number of elements rendered per collection before a marker entry; with 2, a five-element
        /// list x gives x[0], x[1] and then x[2] carrying the "max number of elements" text.
        /// </summary>
        private uint _maxCollectionElements = 2;
        public uint MaxCollectionElements
        {
            get { return _maxCollectionElements; }
            set { _maxCollectionElements = value; }
        }

        /// <summary>
        /// Compared against the depth that BuildParameterValue receives, where each top-level value
        /// starts at 0 and each property or element adds 1. With 2, a complex value at a.b.c (depth
        /// 2) is still expanded, while a complex a.b.c.d (depth 3) prints [DEPTH LIMIT]. Simple and
        /// null values print at any depth because they are checked first.
        /// </summary>
        private uint _maxPropertyTreeDepth = 2;
        /// <summary>
        /// Defines the maximal depth for a tree of properties.
        /// </summary>
        public uint MaxPropertyTreeDepth
        {
            get { return _maxPropertyTreeDepth; }
            set { _maxPropertyTreeDepth = value; }
        }

        public Dictionary<Type, Func<object, string>> TypeToStringDictionary
        {
            get { return _typeToStringDict; }
            set { _typeToStringDict = value ?? new Dictionary<Type, Func<object, string>>(); }
        }

        /// <summary>
        /// If type is also registered in dictionary only ignoring will take place, without using the custom ToString method.
        /// </summary>
        private List<Type> _ignoredTypes = new List<Type>
        {
            typeof(IEnumerable<byte>)
        };

        /// <summary>
        /// Types printed with ToString besides primitives and enums; IsSimpleType matches by exact
        /// type, so a type derived from a listed one does not count.
        /// </summary>
        private List<Type> _simpleTypes = new List<Type>
            {
              typeof(decimal),
              typeof(string),
              typeof(DateTime),
              typeof(TimeSpan),
              typeof(DateTimeOffset),
              typeof(Guid)
            };

        public List<Type> IgnoredTypes
        {
            get { return _ignoredTypes; }
            // Like the other setters here, a null assignment becomes an empty list rather than a
            // null field.
            set { _ignoredTypes = value ?? new List<Type>(); }
        }

        public List<Type> SimpleTypes
        {
            get { return _simpleTypes; }
            set { _simpleTypes = value ?? new List<Type>(); }
        }

        /// <summary>
        /// Primitive and enum types always count as simple; with the default list string is simple
        /// too, so strings are printed whole instead of being enumerated as characters.
        /// </summary>
        private bool IsSimpleType(Type type)
        {
            return
                type.IsPrimitive ||
                type.IsEnum ||
                (this._simpleTypes != null && this._simpleTypes.Count > 0 && this._simpleTypes.Any(e => e == type));
        }

        /// <summary>
        /// Exact type match only: a runtime value type is never an interface, so at
        /// BuildParameterValue the default IEnumerable&lt;byte&gt; entry matches nothing, while at
        /// the property check it matches properties declared with exactly that type.
        /// </summary>
        private bool IsIgnoredType(Type type)
        {
            return this._ignoredTypes != null && this._ignoredTypes.Count > 0 && this._ignoredTypes.Any(e => e == type);
        }

        /// <summary>
        /// Renders one "name = value; " segment, or a run of them for a complex value. The checks
        /// run in a fixed order: null, simple, ignored, depth limit, complex. So a simple value
        /// deep in the tree still prints in full, and an ignored type is reported before the depth
        /// check.
        /// </summary>
        private string BuildParameterValue(NamedValue namedValue, int depth)
        {
            Type valueType = null;

            if (namedValue.Value == null)
            {
                return GetNullParameterValue(namedValue);
            }

            valueType = namedValue.Value.GetType();

            if (this.IsSimpleType(valueType))
            {
                return GetSimpleTypeParameterValue(namedValue);
            }

            if (this.IsIgnoredType(valueType))
            {
                return GetTypeIgnoredInfo(namedValue);
            }

            if (depth > this._maxPropertyTreeDepth)
            {
                return GetMaxPropertyTreeDepthInfo(namedValue);
            }

            if (this._typeToStringDict == null)
            {
                this._typeToStringDict = new Dictionary<Type, Func<object, string>>();
            }

            return GetComplexTypeParameterValue(namedValue, depth, valueType);
        }

        private string GetTypeIgnoredInfo(NamedValue namedValue)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(namedValue.Name);
            sb.Append(" = ");
            sb.Append("[IGNORED TYPE]; ");

            return sb.ToString();
        }

        private string GetMaxPropertyTreeDepthInfo(NamedValue namedValue)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(namedValue.Name);
            sb.Append(" = ");
            sb.Append("[DEPTH LIMIT]; ");

            return sb.ToString();
        }

        private string GetNullParameterValue(NamedValue namedValue)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(namedValue.Name);
            sb.Append(" = ");
            sb.Append("null; ");

            return sb.ToString();
        }

        private string GetSimpleTypeParameterValue(NamedValue namedValue)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(namedValue.Name);
            sb.Append(" = ");

            // Masking is case-sensitive on the name and keeps only the length: "user.Password"
            // with value "abc" becomes "user.Password = ***; ", whereas a name containing only
            // "password" is printed as is.
            if (namedValue.Name.Contains("Password") && namedValue.Value != null)
            {
                sb.Append(new string('*', namedValue.Value.ToString().Length));
            }
            else
            {
                sb.Append(namedValue.Value != null ? namedValue.Value.ToString() : "null");
            }

            sb.Append("; ");

            return sb.ToString();
        }

        private string GetComplexTypeParameterValue(NamedValue namedValue, int depth, Type valueType)
        {
            StringBuilder sb = new StringBuilder();

            // Any IEnumerable that is not simple lands here, for example arrays, lists and
            // dictionaries; elements are named parent[index] and rendered one level deeper.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(valueType))
            {
                int elementCount = 0;
                System.Collections.IEnumerator enumerator = ((System.Collections.IEnumerable)namedValue.Value).GetEnumerator();

                while (enumerator.MoveNext())
                {
                    // The marker is only added when a further element exists, and it goes through
                    // BuildParameterValue as a string, so it prints like a simple value; with a
                    // limit of 0 a non-empty x prints only the marker x[0].
                    if (elementCount >= this._maxCollectionElements)
                    {
                        sb.Append(
                            this.BuildParameterValue(
                                            new NamedValue()
                                            {
                                                Name = namedValue.Name + "[" + elementCount.ToString() + "]",
                                                Value = string.Format("... max number of elements ({0}) reached.", this._maxCollectionElements)
                                            }
                                            , depth + 1
                                        ));
                        break;
                    }
                    sb.Append(
                        BuildParameterValue(
                        new NamedValue()
                        {
                            Name = namedValue.Name + "[" + elementCount.ToString() + "]",
                            Value = enumerator.Current
                        }
                        , depth + 1
                        ));
                    ++elementCount;
                }
            }
            else
            {
                // GetProperties() without flags returns public instance and static properties,
                // including indexers; reading an indexer without arguments throws and ends up in
                // the catch below.
                List<PropertyInfo> propertyInfoList =
                    valueType
                    .GetProperties()
                    .Where(pi => pi.CanRead)
                    .ToList();

                if (propertyInfoList != null && propertyInfoList.Count > 0)
                {
                    foreach (PropertyInfo propertyInfo in propertyInfoList)
                    {
                        // Properties declared with an ignored type are skipped silently, without
                        // the [IGNORED TYPE] entry a runtime match would produce.
                        if (!this.IsIgnoredType(propertyInfo.PropertyType))
                        {
                            var argument = new NamedValue { Name = namedValue.Name + "." + propertyInfo.Name };

                            try
                            {
                                // Both branches read the current value of the property from the
                                // parent object; collection-typed properties are read through
                                // their public getter method.
                                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(propertyInfo.PropertyType) && !IsSimpleType(propertyInfo.PropertyType))
                                {
                                    MethodInfo propertyGetter = propertyInfo.GetGetMethod();
                                    argument.Value = propertyGetter.Invoke(namedValue.Value, null);
                                }
                                else
                                {
                                    argument.Value = propertyInfo.GetValue(namedValue.Value);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing read does not stop the walk: the error text becomes
                                // the value and is printed as a string under the property name.
                                argument.Value = string.Format("Can't get value for '{0}'. Exception.Message: {1}; ", propertyInfo.PropertyType, e.Message);
                            }

                            sb.Append(
                                this.BuildParameterValue(argument, depth + 1));
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the accessed member's name, or with buildCompletePath the dotted chain of
        /// members. A value-typed member arrives wrapped in a conversion node and is unwrapped once
        /// here. Example: () =&gt; order.Customer.Name over a captured local gives
        /// "order.Customer.Name", because the walk stops at the closure constant. Any other body
        /// shape, such as a method call, throws ArgumentException.
        /// </summary>
        private string GetPropertyName<T>(Expression<Func<T>> property, bool buildCompletePath)
        {
            MemberExpression me = null;
            string propertyName = null;

            if (property.Body is MemberExpression)
            {
                me = property.Body as MemberExpression;
            }
            else if (property.Body is UnaryExpression)
            {
                UnaryExpression ue = property.Body as UnaryExpression;
                me = ue.Operand as MemberExpression;
            }
            else
            {
                throw new ArgumentException(string.Format("The expression of type {0} is not supported!", property.Body.GetType()));
            }

            propertyName = me.Member.Name;

            //This is for complex types. if someone want to know which property of which property he actually have used ... 
            while (buildCompletePath && me.Expression is MemberExpression)
            {
                me = me.Expression as MemberExpression;
                propertyName = me.Member.Name + "." + propertyName;
            }

            return propertyName;
        }
        #endregion

        /// <summary>
        /// Private so that instances come from Create; the NLog logger is looked up by the given
        /// name.
        /// </summary>
        private AfwLogger(string name)
        {
            _wrappedLogger = LogManager.GetLogger(name, typeof(Logger));
        }

        #region Logging methods with structured context (for NLog)
        /// <summary>
        /// The message text and arguments are handed to NLog to format, while the context is
        /// formatted here at once with its own provider; a null userInfo simply leaves out the
        /// "User" property.
        /// </summary>
        internal void Log(LogLevel logLevel, UserInfo userInfo, MessageParameters message, MessageParameters context)
        {
            LogEventInfo eventInfo = new LogEventInfo(logLevel, _wrappedLogger.Name, message.FormatProvider, message.Message, message.Arguments.ToArray());

            if (userInfo != null)
            {
                eventInfo.Properties["User"] = userInfo.ToString();
            }

            eventInfo.Properties["Context"] = string.Format(context.FormatProvider, context.Message, context.Arguments.ToArray());

            _wrappedLogger.Log(eventInfo);
        }

        /// <summary>
        /// Builds the context from lambdas such as () =&gt; id: each one is compiled and run on
        /// every call, so values reflect the moment of logging. With id = 5 and methodName "Save",
        /// the context starts "id = 5; " and the message becomes "Service-Call: Save". A lambda
        /// whose name or value fails contributes a bracketed error text instead. Any other failure
        /// replaces the whole context with the exception message and stack.
        /// </summary>
        internal void Log(LogLevel logLevel, UserInfo userInfo, string methodName, params Expression<Func<object>>[] methodParameters)
        {
            var sb = new StringBuilder();

            try
            {
                if (methodParameters != null && methodParameters.Length > 0)
                {
                    List<NamedValue> arguments =
                        methodParameters
                        .Select(e =>
                        {
                            var namedValue = new NamedValue();

                            try
                            {
                                namedValue.Name = GetPropertyName(e, true);
                            }
                            catch (Exception ex)
                            {
                                namedValue.Name = "[GetPropertyName() Exception: " + ex.Message + "]";
                            }

                            try
                            {
                                namedValue.Value = e.Compile().Invoke();
                            }
                            catch (Exception ex)
                            {
                                namedValue.Value = "[e.Compile().Invoke() Exception: " + ex.Message + "]";
                            }

                            return namedValue;
                        })
                        .ToList();

                    arguments.ForEach(methodParameter => sb.Append(this.BuildParameterValue(methodParameter, 0)));
                }
            }
            catch (Exception e)
            {
                // Clearing drops the segments already rendered, so the context holds only the
                // error text.
                sb.Clear();
                sb.AppendFormat("Logging exception: '{0}'", e.Message);
                sb.AppendFormat("Stack: '{0}'", e.StackTrace);
            }

            // Both trailing arguments are strings, so this resolves to the plain-string overload,
            // not back to this params overload.
            Log(logLevel, userInfo, "Service-Call: " + methodName, sb.ToString());
        }

        /// <summary>
        /// Default class to transport a name and the corresponding value.
        /// </summary>
        private class NamedValue
        {
            public string Name { get; set; }
            public object Value { get; set; }
        }
        #endregion

        #region Logging methods with plain string context
        /// <summary>
        /// The message is passed with no format arguments; context may be null, and the property is
        /// then set to null.
        /// </summary>
        internal void Log(LogLevel logLevel, UserInfo userInfo, string message, string context)
        {
            LogEventInfo eventInfo = new LogEventInfo(logLevel, _wrappedLogger.Name, message);

            if (userInfo != null)
            {
                eventInfo.Properties["User"] = userInfo.ToString();
            }

            eventInfo.Properties["Context"] = context;

            _wrappedLogger.Log(eventInfo);
        }

        /// <summary>
        /// The exception must not be null; its message chain becomes the message and its stack
        /// trace the context.
        /// </summary>
        internal void Log(LogLevel logLevel, UserInfo userInfo, Exception exception)
        {
            Log(logLevel, userInfo, GetMessageChain(exception), exception.StackTrace);
        }

        /// <summary>
        /// Outer message first, then each inner one prefixed with "-&gt; ", one per line: an
        /// exception "A" wrapping "B" gives "A", then "-&gt; B".
        /// </summary>
        private string GetMessageChain(Exception ex)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(ex.Message);

            for (Exception innerEx = ex.InnerException; innerEx != null; innerEx = innerEx.InnerException)
            {
                sb.AppendLine("-> " + innerEx.Message);
            }

            return sb.ToString();
        }
        #endregion


        /// <summary>
        /// Each public method maps to one NLog level and forwards to the plain-string Log;
        /// overloads without userInfo pass null, which omits the "User" property.
        /// </summary>
        public void LogDebug(UserInfo userInfo, string message, string context = null)
        {
            Log(LogLevel.Debug, userInfo, message, context);
        }
        public void LogDebug(string message, string context = null)
        {
            Log(LogLevel.Debug, null, message, context);
        }

        public void LogInfo(UserInfo userInfo, string message, string context = null)
        {
            Log(LogLevel.Info, userInfo, message, context);
        }
        public void LogInfo(string message, string context = null)
        {
            Log(LogLevel.Info, null, message, context);
        }

        public void LogWarning(UserInfo userInfo, string message, string context = null)
        {
            Log(LogLevel.Warn, userInfo, message, context);
        }

        /// <summary>
        /// Unlike the neighbouring overloads, context has no default here, so callers must pass it.
        /// </summary>
        public void LogWarning(string message, string context)
        {
            Log(LogLevel.Warn, null, message, context);
        }

        public void LogWarning(Exception exception)
        {
            Log(LogLevel.Warn, null, exception);
        }

        public void LogError(UserInfo userInfo, string message, string context = null)
        {
            Log(LogLevel.Error, userInfo, message, context);
        }

        public void LogError(string message, string context = null)
        {
            Log(LogLevel.Error, null, message, context);
        }

        public void LogError(Exception exception)
        {
            Log(LogLevel.Error, null, exception);
        }

        /// <summary>
        /// Uses the type's full name as the logger name, e.g.
        /// "LanriRen.AFW.Core.Logging.AfwLogger".
        /// </summary>
        public static AfwLogger Create(Type parentClassType)
        {
            return AfwLogger.Create(parentClassType.FullName);
        }

        public static AfwLogger Create(string name)
        {
            return new AfwLogger(name);
        }
    }
}
