using MireDex.Common.IoC;
using SimpleInjector;
using OMS.CashRegister.Services;
using OMS.Remote.Services;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.CashRegister.CloseCashRegister;
using OMS.ViewModels.Managers.CashRegister;

namespace OMS.Locators.Modules
{
    /// <summary>
    /// Registers the cash register service behind its interface, the cash register manager and the
    /// pay-out and register-closing view models.
    /// </summary>
    public class CashRegisterIocModule : IIocModule
    {
        public void Register(Container container)
        {
            // The service is registered here behind its interface; the cash register part's own
            // module registers it, its mapper and its command as themselves.
            container.Register<ICashRegisterService, CashRegisterService>();
            container.Register<CashRegisterManager>();
            container.Register<PayOutsViewModel>();
            container.Register<EndOfRegisterDayViewModel>();
            container.Register<CloseCashRegisterViewModel>();
            container.Register<CloseCashRegisterCoinDetailViewModel>();
            container.Register<CloseCashRegisterCheckViewModel>();
        }
    }
}
