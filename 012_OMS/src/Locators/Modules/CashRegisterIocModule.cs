using MireDex.Common.IoC;
using SimpleInjector;
using OMS.CashRegister.Managers.Commands;
using OMS.CashRegister.Services;
using OMS.Remote.Services;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.CashRegister.CloseCashRegister;
using OMS.ViewModels.Managers.CashRegister;

namespace OMS.Locators.Modules
{
    /// <summary>
    /// Registers the cash register service, its mapper, its command and the register-closing view
    /// models.
    /// </summary>
    public class CashRegisterIocModule : IIocModule
    {
        public void Register(Container container)
        {
            // The service is registered both behind its interface and as its own concrete type.
            // These are two separate registrations, so asking for the interface and asking for the
            // class are handled separately.
            container.Register<ICashRegisterService, CashRegisterService>();
            container.Register<CashRegisterService>();
            // The Type overload does the same work as the generic form used elsewhere in this
            // module.
            container.Register(typeof(OMS.CashRegister.Mappers.CashRegisterMapper));
            container.Register(typeof(CheckCashRegisterAccountCommand));
            container.Register<CashRegisterManager>();
            container.Register<PayOutsViewModel>();
            container.Register<EndOfRegisterDayViewModel>();
            container.Register<CloseCashRegisterViewModel>();
            container.Register<CloseCashRegisterCoinDetailViewModel>();
            container.Register<CloseCashRegisterCheckViewModel>();
        }
    }
}
