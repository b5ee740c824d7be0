/*
 * Keeps process-wide registries keyed by type: view-model types map to view factories, and service
 * types map to fixed instances or factories. Bind creates the view for a view model and links the
 * two both ways, running that work through the registered IUIService. Views and services must be
 * registered before Bind or Get asks for them.
 */
using System;
using System.Collections.Generic;

namespace BasicMvvm
{
    public static class AppController
    {
        public static void RegisterView<TViewModel>(Func<IView> viewConstructor) where TViewModel : IViewModel
        {
            // Dictionary.Add throws if this view-model type is already registered.
            _viewCreators.Add(typeof(TViewModel), viewConstructor);
        }

        public static TViewModel Bind<TViewModel>(TViewModel viewModel) where TViewModel : IViewModel
        {
            // An IUIService must be registered first, or Get throws here.
            return Get<IUIService>().Execute(() =>
                {
                    // An unregistered TViewModel throws KeyNotFoundException.
                    var view = _viewCreators[typeof(TViewModel)]();
                    viewModel.View = view;
                    view.DataContext = viewModel;

                    return viewModel;
                }
            );
        }

        public static void Register<T>(object implementation)
        {
            _services.Add(typeof(T), implementation);
        }

        public static void Register<T>(Func<T> creator) where T : class
        {
            _serviceCreators.Add(typeof(T), creator);
        }

        public static T Get<T>()
        {
            var key = typeof(T);
            // Fixed instances win over factories, and a factory runs again on every Get call.
            if (_services.ContainsKey(key))
            {
                return (T)_services[typeof(T)];
            }

            if (_serviceCreators.ContainsKey(key))
            {
                return (T)_serviceCreators[typeof(T)]();
            }

            throw new ArgumentException("typeof(T) is unknown.");
        }

        private static Dictionary<Type, Func<IView>> _viewCreators = new Dictionary<Type, Func<IView>>();
        private static Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private static Dictionary<Type, Func<object>> _serviceCreators = new Dictionary<Type, Func<object>>();
    }
}
