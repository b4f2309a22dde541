using System.Reflection;
using SimpleInjector;
using SimpleInjector.Lifestyles;

namespace MireDex.Common.IoC
{
    /// <summary>
    /// Holds the one SimpleInjector container of the application. InitIoc builds it from every
    /// IIocModule of the application's assemblies; scoped registrations live in an async scope
    /// (AsyncScopedLifestyle.BeginScope(CurrentContainer)).
    /// </summary>
    public sealed class IocContainerProvider
    {
        private static readonly Lazy<IocContainerProvider> _instance = new(() => new IocContainerProvider());

        private IocContainerProvider()
        {
        }

        public static IocContainerProvider Instance => _instance.Value;

        public Container CurrentContainer { get; private set; }

        /// <summary>
        /// Builds a new container and runs every module once, in type-name order. With
        /// resolveUnregisteredConcreteTypes a concrete class that no module registers is still
        /// resolved, as a new instance on each call.
        /// </summary>
        public void InitIoc(bool resolveUnregisteredConcreteTypes)
        {
            var container = new Container();
            container.Options.DefaultScopedLifestyle = new AsyncScopedLifestyle();
            container.Options.ResolveUnregisteredConcreteTypes = resolveUnregisteredConcreteTypes;

            foreach (var moduleType in FindModuleTypes())
            {
                var module = (IIocModule)Activator.CreateInstance(moduleType);
                module.Register(container);
            }

            CurrentContainer = container;
        }

        public T Resolve<T>() where T : class
        {
            if (CurrentContainer == null)
                throw new InvalidOperationException("The container is not initialized; call InitIoc first.");

            return CurrentContainer.GetInstance<T>();
        }

        private static IEnumerable<Type> FindModuleTypes()
        {
            // The entry assembly's references are loaded first, so modules of libraries that no
            // code has touched yet are found too.
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                foreach (var name in entry.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(name);
                    }
                    catch (Exception)
                    {
                        // an assembly that cannot load holds no module we could run
                    }
                }
            }

            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(IIocModule).Assembly.GetName().Name))
                .SelectMany(GetLoadableTypes)
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IIocModule).IsAssignableFrom(t)
                            && t.GetConstructor(Type.EmptyTypes) != null)
                .Distinct()
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
