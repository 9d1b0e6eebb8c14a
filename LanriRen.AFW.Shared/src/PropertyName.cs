/*
 * Wraps a property name so a handler can compare it with a lambda such as () => Title by resolving
 * the lambda's member name, case-sensitively.
 */
using System;
using System.Linq.Expressions;

namespace LanriRen.AFW.Shared
{
    public class PropertyName
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
        }

        public PropertyName(string name)
        {
            _name = name;
        }

        public bool Equals<T>(Expression<Func<T>> property)
        {
            string name = LinqAnalyzer.ResolveMember(property).Name;
            return name.Equals(_name);
        }
    }
}
