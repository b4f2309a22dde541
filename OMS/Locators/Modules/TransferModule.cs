/*
 * Registers one binding: code that asks for ITransferOrderActionManagerInitializer gets
 * TransferOrderActionManagerInitializer, under the container's default lifestyle.
 */
using System.Diagnostics.CodeAnalysis;
using MireDex.Common.IoC;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;

namespace OMS.Locators.Modules
{
    [ExcludeFromCodeCoverage]
    public class TransferModule : IIocModule
    {
        public void Register(SimpleInjector.Container container)
        {
            container.Register<ITransferOrderActionManagerInitializer, TransferOrderActionManagerInitializer>();
        }
    }
}
