/*
 * Static helpers that fetch services and view models from the shared IocContainerProvider
 * instance. Initialize also starts the view model's asynchronous initialization but does not wait
 * for it to finish.
 */
using MireDex.Common.IoC;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Core.Locators
{
    public abstract class DependencyLocatorBase
    {
        public static IocContainerProvider DependencyContainer => IocContainerProvider.Instance;

        public static T Resolve<T>() where T : class
        {
            return IocContainerProvider.Instance.Resolve<T>();
        }

        public static T Initialize<T>() where T : BaseViewModel
        {
            var viewmodel = IocContainerProvider.Instance.Resolve<T>();

            // The caller gets the view model back before Initialize completes.
            viewmodel.Initialize().Forget();

            return viewmodel;
        }
    }
}
