/*
 * Saves and restores view-model state by reflection on the public SaveState and RestoreState
 * methods. When a state arrives as a Json.NET token, it is first converted to RestoreState's first
 * parameter type, using ColorJsonCreationConverter.
 */
using System;
using System.Linq;
using Common.Infrastructure.Converters;
using Common.Infrastructure.Extensions;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Common.UI.Infrastructure.PageRestore
{
    public class PageStateManager : IPageStateManager
    {
        public void SetState(BaseViewModel viewModel, object state)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            var type = viewModel.GetType();
            // Only view models implementing IRestorable<> are restored, and a null state skips the
            // call. The method is looked up by name alone, so overloads of RestoreState make
            // GetMethod throw AmbiguousMatchException.
            if (type.Implements(typeof(IRestorable<>)))
            {
                var method = type.GetMethod("RestoreState");
                if (state != null)
                {
                    method?.Invoke(viewModel, new[] { ParseJsonState(state, type) });
                }
            }
        }

        public object GetState(BaseViewModel viewModel)
        {
            // When no public SaveState exists, null is returned instead of a state.
            var method = viewModel?.GetType().GetMethod(nameof(IRestorable<BaseViewModel>.SaveState));
            method = method ?? viewModel.GetType().GetMethod(nameof(IRestorable<BaseViewModel>.SaveState));
            return method?.Invoke(viewModel, Array.Empty<object>());
        }

        public object ParseJsonState(object state, Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            object result = state;

            var restoreState = viewModelType.GetMethod(nameof(IRestorable<BaseViewModel>.RestoreState));
            if (restoreState != null)
            {
                // A state that is not a JToken is returned unchanged, so already-typed objects
                // pass straight through.
                var stateToken = state as JToken;
                if (stateToken != null)
                {
                    var parameters = restoreState.GetParameters();
                    var stateType = parameters.FirstOrDefault()?.ParameterType;
                    if (stateType != null)
                    {
                        // The token is turned back into JSON text and deserialized into the
                        // parameter type. For example, a JObject saved from a state class comes
                        // back as that class.
                        result = JsonConvert.DeserializeObject(stateToken?.ToString(), stateType, 
                            new ColorJsonCreationConverter());
                    }
                }
            }

            return result;
        }
    }
}
