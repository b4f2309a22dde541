/*
 * Binds each payment view model interface to its implementation: one per tender type, plus the
 * payment, credit payments and panel view models. Consumers therefore request payment parts by
 * interface.
 */
using MireDex.Common.IoC;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Payments.SaleOrderPayments;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class PaymentsIocModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<IPaymentCreditCardViewModel, PaymentCreditCardViewModel>();
        container.Register<IPaymentCheckViewModel, PaymentCheckViewModel>();
        container.Register<IPaymentCashViewModel, PaymentCashViewModel>();
        container.Register<IPaymentGiftCardViewModel, PaymentGiftCardViewModel>();
        container.Register<IPaymentVoucherViewModel, PaymentVoucherViewModel>();
        container.Register<IPaymentViewModel, PaymentViewModel>();
        container.Register<ICreditPaymentsViewModel, CreditPaymentsViewModel>();
        // IPaymentPanelViewModel resolves to PaymentPanelWithOverpaidViewModel, whose name does
        // not mirror the interface's.
        container.Register<IPaymentPanelViewModel, PaymentPanelWithOverpaidViewModel>();
    }
}
