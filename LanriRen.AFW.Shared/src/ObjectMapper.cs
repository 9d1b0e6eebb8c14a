using System;
using System.Collections.Generic;

namespace LanriRen.AFW.Shared
{
    /// <summary>
    /// The Object-Mapper-Base class.
    /// </summary>
    /// <typeparam name="TFirst">The first type.</typeparam>
    /// <typeparam name="TSecond">The second type.</typeparam>
    public abstract class ObjectMapper<TFirst, TSecond> : IObjectMapper
    {
        /// <summary>
        /// Maps the object from the first to the second type.
        /// </summary>
        protected abstract void Map(TFirst source, TSecond target);

        /// <summary>
        /// Maps an object from the second to the first type.
        /// </summary>
        protected abstract void Map(TSecond source, TFirst target);

        /// <summary>
        /// Maps all objects from the specified list of the first type to a list of the second type.
        /// </summary>
        /// <param name="source">The collection that should be mapped.</param>
        /// <returns>A collection of the second type.</returns>
        public IEnumerable<TSecond> Map(IEnumerable<TFirst> source)
        {
            var collection = new List<TSecond>();
            foreach (TFirst item in source)
                collection.Add((TSecond) Map(item));
            // Read-only wrapper over a new list; an empty source gives an empty list.
            return collection.AsReadOnly();
        }

        /// <summary>
        /// Maps all objects from the specified list of the second type to a list of the first type.
        /// </summary>
        /// <param name="source">The collection that should be mapped.</param>
        /// <returns>A collection of the first type.</returns>
        public IEnumerable<TFirst> Map(IEnumerable<TSecond> source)
        {
            var collection = new List<TFirst>();
            foreach (TSecond item in source)
                collection.Add((TFirst) Map(item));
            return collection.AsReadOnly();
        }

        /// <summary>
        /// Prepares a mapping of the specified object of the first type.
        /// </summary>
        /// <param name="source">The object that should be mapped.</param>
        /// <returns>A mapping syntax.</returns>
        public MappingSyntax<TFirst, TSecond> Map(TFirst source)
        {
            return new MappingSyntax<TFirst, TSecond>(this, source);
        }

        /// <summary>
        /// Prepares a mapping of the specified object of the second type.
        /// </summary>
        /// <param name="source">The object that should be mapped.</param>
        /// <returns>A mapping syntax.</returns>
        public MappingSyntax<TSecond, TFirst> Map(TSecond source)
        {
            return new MappingSyntax<TSecond, TFirst>(this, source);
        }

        /// <summary>
        /// The inner class for a mapping-syntax.
        /// </summary>
        /// <typeparam name="TSource">The base type.</typeparam>
        /// <typeparam name="TTarget">The target type.</typeparam>
        public class MappingSyntax<TSource, TTarget>
        {
            private Action<TSource, TTarget> _map;
            private TSource _source;

            /// <summary>
            /// Used when the mapping direction matches the mapper's type order.
            /// </summary>
            internal MappingSyntax(ObjectMapper<TSource, TTarget> mapper, TSource source)
            {
                _map = mapper.Map;
                _source = source;
            }

            /// <summary>
            /// Used for the reverse direction; the method group binds to the Map overload whose
            /// signature matches the delegate.
            /// </summary>
            internal MappingSyntax(ObjectMapper<TTarget, TSource> mapper, TSource source)
            {
                _map = mapper.Map;
                _source = source;
            }

            /// <summary>
            /// Executes and returns the mapped value.
            /// </summary>
            /// <typeparam name="T">The type of the return.</typeparam>
            /// <param name="target">The mapping target.</param>
            /// <returns>The mapped target.</returns>
            public T To<T>(T target) where T : TTarget
            {
                // Fills the given target in place and returns that same instance, e.g.
                // mapper.Map(dto).To(entity).
                _map(_source, target);
                return target;
            }

            /// <summary>
            /// Maps into a freshly created target instead of an existing one.
            /// </summary>
            public static implicit operator TTarget(MappingSyntax<TSource, TTarget> syntax)
            {
                var obj = Activator.CreateInstance<TTarget>();
                return syntax.To(obj);
            }
        }
    }
}
