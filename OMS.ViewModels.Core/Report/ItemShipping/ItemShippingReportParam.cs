/*
 * Order report options for item shipping orders, adding an optional sale order id and deposit
 * printing.
 */
using OMS.Domain.Models.ItemShippingOrder;

namespace OMS.ViewModels.Core.Report.ItemShipping;

public class ItemShippingReportParam : BaseOrderReportParam<ItemShippingOrderModel, ItemShippingOrderItemModel>
{
    public long? SaleOrderId { get; set; }
    public bool PrintByDeposit { get; set; }
}
