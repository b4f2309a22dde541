/*
 * Per-vendor purchase request totals: adds a quantity and an amount to the inherited name and
 * count.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestVendorInfoDto : NameCountDto
{
    public decimal Qty { get; set; }

    public decimal Amount { get; set; }
}
