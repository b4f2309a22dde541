using OMS.Core.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.SaleOrder.Base
{
    public interface ISaleOrderViewModel : IBaseViewModel
    {
        SaleOrderModel Model { get; set; }
        CustomerHoldOnInfoModel CustomerHoldOnInfo { get; set; }
        CustomerShortDto SelectedCustomer { get; set; }
        IPaymentPanelViewModel PaymentPanel { get; set; }
        decimal Total { get; set; }
        HoldOnStatus HoldOnStatus { get; set; }
        OrderHoldOnReason HoldOnReason { get; set; }
        /// <summary>
        /// Nullable and fully qualified to the SaleOrder enum namespace, so null is a valid status
        /// here.
        /// </summary>
        OMS.Shared.Common.Enums.SaleOrder.SaleOrderStatus? SalesOrderStatus { get; set; }
        bool IsDisplayOverrideBtnBlock { get; set; }
    }
}
