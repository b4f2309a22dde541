/*
 * Sale order view model surface: the order model, selected customer, payment panel and total, plus
 * hold-on state with status, reason and customer hold-on info, the nullable order status and the
 * override button block flag.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.SaleOrder.Base;

public interface ISaleOrderViewModel : IBaseViewModel
{
    #region SyncProperties

    SaleOrderModel Model { get; set; }

    CustomerHoldOnInfoModel CustomerHoldOnInfo { get; set; }

    CustomerShortDto SelectedCustomer { get; set; }

    IPaymentPanelViewModel PaymentPanel { get; set; }

    decimal Total { get; set; }

    HoldOnStatus HoldOnStatus { get; set; }

    OrderHoldOnReason HoldOnReason { get; set; }

    SaleOrderStatus? SalesOrderStatus { get; set; }

    bool IsDisplayOverrideBtnBlock { get; set; }
    #endregion
}
