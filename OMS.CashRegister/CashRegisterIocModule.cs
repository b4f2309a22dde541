/*
 * Registers CashRegisterService, CashRegisterMapper and CheckCashRegisterAccountCommand with the
 * Simple Injector container under its default lifestyle, so each resolves with its own constructor
 * dependencies.
 */
using MireDex.Common.IoC;
using OMS.CashRegister.Managers.Commands;
using OMS.CashRegister.Mappers;
using OMS.CashRegister.Services;
using SimpleInjector;

namespace OMS.CashRegister
{
    public class CashRegisterIocModule : IIocModule
    {
        public void Register(Container container)
        {
            container.Register(typeof(CashRegisterService));
            container.Register(typeof(CashRegisterMapper));
            container.Register(typeof(CheckCashRegisterAccountCommand));
        }
    }
}
