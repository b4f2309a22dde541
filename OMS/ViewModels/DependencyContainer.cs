using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels
{
    /// <summary>
    /// The application container as view models reach it when they build child view models: the
    /// same container as DependencyLocatorBase.DependencyContainer.
    /// </summary>
    public static class DependencyContainer
    {
        public static T Resolve<T>() where T : class
        {
            return DependencyLocatorBase.DependencyContainer.Resolve<T>();
        }
    }
}
