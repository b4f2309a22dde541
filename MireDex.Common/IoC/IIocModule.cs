using SimpleInjector;

namespace MireDex.Common.IoC
{
    /// <summary>
    /// A group of registrations. Every module found in the application's assemblies is registered
    /// once when the container is built.
    /// </summary>
    public interface IIocModule
    {
        void Register(Container container)
        {
        }
    }
}
