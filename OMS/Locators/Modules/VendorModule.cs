/*
 * Registers only the vendor contact group mapper, as a concrete type under the container's default
 * lifestyle.
 */
using System.Diagnostics.CodeAnalysis;
using MireDex.Common.IoC;
using OMS.Remote.Mappers.Vendor;

namespace OMS.Locators.Modules
{
    [ExcludeFromCodeCoverage]
    public class VendorModule : IIocModule
    {
        public void Register(SimpleInjector.Container container)
        {
            container.Register<VendorContactGroupMapper>();
        }
    }
}
