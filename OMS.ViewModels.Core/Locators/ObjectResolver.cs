namespace OMS.ViewModels.Core.Locators;

/// <summary>
/// Resolves objects from the application container.
/// </summary>
public static class ObjectResolver
{
    public static T Resolve<T>() where T : class => DependencyLocatorBase.Resolve<T>();
}

/// <summary>
/// The container's single instances of services that may not be registered.
/// </summary>
public class LocalSingletonProvider
{
    /// <summary>
    /// The registered instance of T; null when no registration for T exists.
    /// </summary>
    public T Instance<T>() where T : class
    {
        var container = DependencyLocatorBase.DependencyContainer.CurrentContainer;
        return container?.GetRegistration(typeof(T)) != null ? (T)container.GetInstance(typeof(T)) : null;
    }
}
