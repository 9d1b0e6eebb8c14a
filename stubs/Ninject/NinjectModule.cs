// Stand-in for Ninject's module and binding syntax (the Ninject package is not served): only the members
// the project calls, NinjectModule.Load() with Bind<T>().To<TImpl>().InSingletonScope().
using System;
using System.Collections.Generic;

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        void OnLoad(IKernel kernel);
    }

    /// <summary>A set of bindings; Load() declares them with Bind&lt;T&gt;().</summary>
    public abstract class NinjectModule : INinjectModule
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        public abstract void Load();

        protected BindingBuilder<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            _bindings.Add(binding);
            return new BindingBuilder<T>(binding);
        }

        void INinjectModule.OnLoad(IKernel kernel)
        {
            _bindings.Clear();
            Load();
            foreach (var binding in _bindings)
                kernel.AddBinding(binding);
        }
    }
}

namespace Ninject
{
    /// <summary>Service type → implementation type, transient or one instance per kernel.</summary>
    public class Binding
    {
        public Binding(Type service)
        {
            Service = service;
            Implementation = service;
        }

        public Type Service { get; private set; }
        public Type Implementation { get; internal set; }
        public bool IsSingleton { get; internal set; }
    }

    public class BindingBuilder<T>
    {
        private readonly Binding _binding;

        internal BindingBuilder(Binding binding)
        {
            _binding = binding;
        }

        public BindingBuilder<T> To<TImplementation>() where TImplementation : T
        {
            _binding.Implementation = typeof(TImplementation);
            return this;
        }

        public void InSingletonScope()
        {
            _binding.IsSingleton = true;
        }
    }
}
