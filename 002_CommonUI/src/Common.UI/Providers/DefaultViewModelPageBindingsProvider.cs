/*
 * Builds the map from view-model type to page type used to pick pages. Reflection supplies the
 * default pairs, and then bindings registered by a subclass in RegisterCustomBindings are applied
 * last, so they override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ReflectionExtensions = Common.Infrastructure.Extensions.ReflectionExtensions;

namespace Common.UI.Providers
{
    public class DefaultViewModelPageBindingsProvider : IViewModelPageBindingsProvider
    {
        /// <summary>
        /// Accumulates pairs from RegisterBinding; each GetBindingsDictionary call registers again,
        /// but repeated pairs simply reassign the same key.
        /// </summary>
        private IEnumerable<(Type, Type)> _customBindings = Enumerable.Empty<(Type, Type)>();

        public Dictionary<Type, Type> GetBindingsDictionary()
        {
            var bindingsDictionary = new Dictionary<Type, Type>();
            FillMappingViaReflection(bindingsDictionary);
            RegisterCustomBindings();
            _customBindings.ForEach(t => bindingsDictionary[t.Item1] = t.Item2);
            return bindingsDictionary;
        }

        /// <summary>
        /// Override to call RegisterBinding for pairs that reflection gets wrong or misses.
        /// </summary>
        protected virtual void RegisterCustomBindings()
        {
        }

        protected void RegisterBinding<TViewModel, TPage>()
        {
            _customBindings = _customBindings.Append((typeof(TViewModel), typeof(TPage)));
        }

        /// <summary>
        /// Scans every concrete, non-open-generic Page subclass and uses the first generic ancestor
        /// GetParents yields. Its first generic argument derived from BaseViewModel becomes the
        /// key. A concrete view model maps straight to the page; an abstract one maps each of its
        /// subclasses to that page. When two pages claim the same view model, the page enumerated
        /// later wins.
        /// </summary>
        private static void FillMappingViaReflection(Dictionary<Type, Type> mapping)
        {
            var pages = typeof(Page).GetAllSubclasses()
                .Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition);
            foreach (var page in pages)
            {
                var genericParent = page.GetParents()
                    .FirstOrDefault(t => t.IsGenericType);

                var viewModel = genericParent?
                    .GetGenericArguments()?
                    .FirstOrDefault(t => t.IsSubclassOf(typeof(BaseViewModel)));
                if (viewModel != null)
                {
                    if (!viewModel.IsAbstract)
                    {
                        // allow overwriting
                        mapping[viewModel] = page;
                    }
                    else
                    {
                        var baseViewModelSubclasses = ReflectionExtensions.GetAllSubclasses(viewModel);
                        foreach (var baseViewModelSubclass in baseViewModelSubclasses)
                        {
                            mapping[baseViewModelSubclass] = page;
                        }
                    }
                }
            }
        }
    }
}
