/*
 * Registers the assembly order action manager initializer behind its interface, so resolving that
 * interface yields AssemblyOrderActionManagerInitializer.
 */
using MireDex.Common.IoC;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class AssemblyOrderModule : IIocModule
    {
        public void Register(Container container)
        {
            container.Register<IAssemblyOrderActionManagerInitializer, AssemblyOrderActionManagerInitializer>();
        }
    }
}
