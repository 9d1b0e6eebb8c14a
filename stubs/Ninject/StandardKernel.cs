// Stand-in for Ninject's kernel (the Ninject package is not served): loads modules and creates instances
// with Get<T>(): bound or implicitly self-bound concrete types, greedy constructor injection, singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject.Modules;

namespace Ninject
{
    /// <summary>
    /// Only the members the project calls; this interface is much smaller than Ninject's IKernel.
    /// </summary>
    public interface IKernel
    {
        void AddBinding(Binding binding);
        T Get<T>();
        object Get(Type service);
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();
        private readonly Dictionary<Binding, object> _singletons = new Dictionary<Binding, object>();
        private readonly object _syncRoot = new object();

        public StandardKernel(params INinjectModule[] modules)
        {
            foreach (var module in modules)
                Load(module);
        }

        public void Load(INinjectModule module)
        {
            module.OnLoad(this);
        }

        public void AddBinding(Binding binding)
        {
            // A later binding for the same service replaces the earlier one here, so Get finds one
            // binding; Ninject keeps both bindings and Get then throws because more than one
            // matches.
            lock (_syncRoot)
                _bindings[binding.Service] = binding;
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type service)
        {
            lock (_syncRoot)
                return Resolve(service, new HashSet<Type>());
        }

        private object Resolve(Type service, HashSet<Type> resolving)
        {
            if (service == typeof(IKernel) || service == typeof(StandardKernel))
                return this;

            Binding binding;
            if (!_bindings.TryGetValue(service, out binding))
            {
                if (!IsSelfBindable(service))
                    throw new InvalidOperationException("No binding for " + service.FullName);
                binding = new Binding(service);
            }

            object instance;
            if (binding.IsSingleton && _singletons.TryGetValue(binding, out instance))
                return instance;

            if (!resolving.Add(binding.Implementation))
                throw new InvalidOperationException("Cyclic dependency on " + binding.Implementation.FullName);
            instance = Create(binding.Implementation, resolving);
            resolving.Remove(binding.Implementation);

            if (binding.IsSingleton)
                _singletons[binding] = instance;
            return instance;
        }

        private object Create(Type implementation, HashSet<Type> resolving)
        {
            // The constructor with the most parameters that can all be resolved.
            var constructor = implementation.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
                throw new InvalidOperationException("No resolvable public constructor on " + implementation.FullName);

            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, resolving)).ToArray();
            return constructor.Invoke(arguments);
        }

        private bool CanResolve(Type type)
        {
            return type == typeof(IKernel) || _bindings.ContainsKey(type) || IsSelfBindable(type);
        }

        private static bool IsSelfBindable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string)
                && type.GetConstructors().Length > 0;
        }
    }
}
