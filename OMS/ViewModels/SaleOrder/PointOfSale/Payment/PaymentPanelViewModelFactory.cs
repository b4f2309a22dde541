using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Builds the payment panel of a point-of-sale order, set up as the point of sale sets up its
/// own panel.
/// </summary>
public class PaymentPanelViewModelFactory
{
    private readonly IPaymentBasedViewModel _parent;

    public PaymentPanelViewModelFactory(IPaymentBasedViewModel parent)
    {
        _parent = parent;
    }

    public IPaymentPanelViewModel Create(SaleOrderPaymentPanelData<SaleOrderModel> data)
    {
        var panel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentPanelWithOverpaidViewModel>();
        panel.UserType = UserType.Customer;
        panel.ParentViewModel = _parent;
        panel.IsPos = true;
        panel.ShowPaymentPanel = data.ForceOpen || panel.ShowPaymentPanel;
        return panel;
    }
}
