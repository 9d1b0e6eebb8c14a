/*
 * Maps objects between two types in both directions. Derived classes implement the two protected
 * Map overloads. The public ones wrap them in a MappingSyntax, which either fills a given target
 * via To or converts implicitly into a new instance.
 */
namespace LanriRen.AFW.Shared
{
	using System;
	using System.Collections.Generic;


	public abstract class ObjectMapper<TFirst, TSecond> : IObjectMapper
	{
		protected abstract void Map(TFirst source, TSecond target);

		protected abstract void Map(TSecond source, TFirst target);

		#region Fluent Mapping

		public IEnumerable<TSecond> Map(IEnumerable<TFirst> source)
		{
			var result = new List<TSecond>();
			// Map(element) returns a MappingSyntax, and adding it to the list converts it
			// implicitly, so each element goes into a fresh TSecond built by Activator.
			foreach (TFirst element in source)
				result.Add(this.Map(element));

			return result.AsReadOnly();
		}

		public IEnumerable<TFirst> Map(IEnumerable<TSecond> source)
		{
			var result = new List<TFirst>();
			foreach (TSecond element in source)
				result.Add(this.Map(element));

			return result.AsReadOnly();
		}


		public MappingSyntax<TFirst, TSecond> Map(TFirst source)
		{
			return new MappingSyntax<TFirst, TSecond>(this, source);
		}

		public MappingSyntax<TSecond, TFirst> Map(TSecond source)
		{
			return new MappingSyntax<TSecond, TFirst>(this, source);
		}


		public class MappingSyntax<TSource, TTarget>
		{
			internal MappingSyntax(ObjectMapper<TSource, TTarget> mapper, TSource source)
			{
				_map = mapper.Map;
				_source = source;
			}

			internal MappingSyntax(ObjectMapper<TTarget, TSource> mapper, TSource source)
			{
				_map = mapper.Map;
				_source = source;
			}


			public T To<T>(T target) where T : TTarget
			{
				_map(_source, target);
				return target;
			}


			/// <summary>
			/// TTarget needs a public parameterless constructor, otherwise Activator.CreateInstance
			/// throws.
			/// </summary>
			public static implicit operator TTarget(MappingSyntax<TSource, TTarget> syntax)
			{
				var target = Activator.CreateInstance<TTarget>();
				return syntax.To(target);
			}


			private Action<TSource, TTarget> _map;
			private TSource _source;
		}
		#endregion

	}
}
