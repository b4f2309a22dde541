/*
 * An item shipping report request with an optional sale order and a print-by-deposit option.
 */
using OMS.Models.Shared.ItemShipping;

namespace OMS.Models.Shared.Reports.ItemShipping;

public class ItemShippingReportRequestModel : ReportRequestModel<ItemShippingOrderDto, ItemShippingOrderItemDto>
{
    public long? SaleOrderId { get; set; }
    public bool PrintByDeposit { get; set; }
}
