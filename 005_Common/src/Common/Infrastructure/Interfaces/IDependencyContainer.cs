/*
 * Contract for the dependency container. It covers registration as single or by abstraction,
 * registration of a ready instance, and resolution by type or by attribute. It also maps view
 * model types to pages through a bindings provider, and has Build.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IDependencyContainer
    {
        void RegisterSingle<TAbstraction, TImplementation>() where TImplementation : class, TAbstraction;

        /// <summary>
        /// The implementation type must implement both abstractions.
        /// </summary>
        void RegisterSingle<TAbstraction1, TAbstraction2, TImplementation>() where TImplementation : class, TAbstraction1, TAbstraction2;

        void RegisterSingle<TImplementation>() where TImplementation : class;

        void RegisterSingle(Type type);

        void Register<TAbstraction, TImplementation>() where TImplementation : class, TAbstraction;

        void Register<TAbstraction>(TAbstraction instance) where TAbstraction : class;

        TInstance Resolve<TInstance>();

        object Resolve(Type type);

        object ResolveByAttribute<TAttribute>() where TAttribute : Attribute;

        void RegisterPageViewModelBindings(IViewModelPageBindingsProvider bindingsProvider);

        Xamarin.Forms.Page ResolvePageForViewModel(Type viewModelType);

        void Build();
    }
}
