/*
 * Wraps an Autofac ContainerBuilder. The registration methods add to the builder, Build creates
 * the container and publishes it through IoC.Container, and the Resolve methods then read from
 * that container. Build must run after all registrations and before any Resolve, because
 * _innerContainer stays null until then. View-model-to-page pairs are also kept in a dictionary,
 * so a page can be resolved from a view-model type and a view model can be found by attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Builder;
using Common.Infrastructure.Interfaces;
using IContainer = Autofac.IContainer;

namespace Common.Infrastructure
{
    public class DependencyContainer : IDependencyContainer
    {
        private readonly ContainerBuilder _builder;
        private Autofac.IContainer _innerContainer;

        /// <summary>
        /// Keys are view-model types and values are their page types; the dictionary is filled by
        /// RegisterPageViewModelBindings.
        /// </summary>
        private readonly Dictionary<Type, Type> _innerBindingsDictionary = new Dictionary<Type, Type>();

        public DependencyContainer()
        {
            _builder = new ContainerBuilder();
        }

        public void RegisterSingle<TAbstraction, TImplementation>()
            where TImplementation : class, TAbstraction
        {
            // SingleInstance gives one shared instance per container for every resolve of
            // TAbstraction.
            _builder.RegisterType<TImplementation>()
                    .As<TAbstraction>()
                    .SingleInstance();
        }

        public void RegisterSingle<TAbstraction1, TAbstraction2, TImplementation>()
                where TImplementation : class, TAbstraction1, TAbstraction2
        {
            _builder.RegisterType<TImplementation>()
                    .As<TAbstraction1, TAbstraction2>()
                    .SingleInstance();
        }

        public void RegisterSingle<TImplementation>()
            where TImplementation : class
        {
            _builder.RegisterType<TImplementation>()
                    .SingleInstance();
        }
        public void RegisterSingle(Type type)
        {
            _builder.RegisterType(type)
                    .SingleInstance();
        }

        /// <summary>
        /// Without SingleInstance, each resolve builds a new instance.
        /// </summary>
        public void Register<TAbstraction, TImplementation>()
            where TImplementation : class, TAbstraction
        {
            _builder.RegisterType<TImplementation>()
                    .As<TAbstraction>();
        }

        public void Register<TAbstraction>(TAbstraction instance)
            where TAbstraction : class
        {
            _builder.RegisterInstance(instance);
        }

        public TInstance Resolve<TInstance>()
        {
            return _innerContainer.Resolve<TInstance>();
        }

        public object Resolve(Type type)
        {
            return _innerContainer.Resolve(type);
        }

        public object ResolveByAttribute<TAttribute>() where TAttribute : Attribute
        {
            // Only view models registered through the bindings are searched. When several carry
            // the attribute, the last one enumerated wins.
            var viewModelType = _innerBindingsDictionary.Keys
                                              .LastOrDefault(type => Attribute.IsDefined(type, typeof(TAttribute)));
            if (viewModelType == null)
            {
                throw new InvalidOperationException($"Instance with attribute {typeof(TAttribute)} is not registered in" +
                    $" IOC container. Mark view-model with {typeof(TAttribute)} and register it.");
            }

            return Resolve(viewModelType);
        }

        public void RegisterPageViewModelBindings(IViewModelPageBindingsProvider bindingsProvider)
        {
            if (bindingsProvider == null)
            {
                throw new ArgumentNullException(nameof(bindingsProvider));
            }

            Dictionary<Type, Type> bindingsDictionary = bindingsProvider.GetBindingsDictionary();

            // A duplicate view-model key makes Dictionary.Add throw ArgumentException. Both types
            // are registered as themselves, with a new instance on each resolve.
            foreach (KeyValuePair<Type, Type> kvp in bindingsDictionary)
            {
                _innerBindingsDictionary.Add(kvp.Key, kvp.Value);
                _builder.RegisterType(kvp.Key);
                _builder.RegisterType(kvp.Value);
            }
        }

        public Xamarin.Forms.Page ResolvePageForViewModel(Type viewModelType)
        {
            // A view model with no registered page throws KeyNotFoundException here.
            var pageType = _innerBindingsDictionary[viewModelType];
            return (Xamarin.Forms.Page)_innerContainer.Resolve(pageType);
        }

        public void Build()
        {
            // The built container does not see registrations made after this point.
            IoC.Container = _innerContainer = _builder.Build();
        }
    }
}
