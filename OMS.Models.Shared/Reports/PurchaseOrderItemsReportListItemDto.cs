/*
 * One row of the purchase order items report: an item, its quantity on a purchase order, the
 * expected date and the warehouse.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports;

public class PurchaseOrderItemsReportListItemDto : NumberDto
{
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public long PurchaseOrderId { get; set; }
    public decimal Qty { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public string WarehouseName { get; set; }
}
