using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels
{
    /// <summary>
    /// The application container as some view models reach it (ServiceLocator.Current): the same
    /// container as DependencyLocatorBase.DependencyContainer.
    /// </summary>
    public class ServiceLocator
    {
        public static ServiceLocator Current { get; } = new ServiceLocator();

        public T GetInstance<T>() where T : class
        {
            return DependencyLocatorBase.DependencyContainer.Resolve<T>();
        }
    }
}
