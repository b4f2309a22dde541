/*
 * Holds one order line's ids, position, ordered and shipped quantities, status, and its deletion,
 * substitution and void markers as plain settable values with no logic.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderItemSnapshotCandidateDto
{
    public long? Id { get; set; }
    public long? SaleOrderId { get; set; }
    public long? ItemId { get; set; }
    public int Index { get; set; }
    public decimal Ordered { get; set; }
    public decimal ShippedQty { get; set; }
    public bool Deleted { get; set; }

    public SaleOrderItemStatus Status { get; set; }
    public long? SubstitutedFromSaleOrderItemId { get; set; }
    public bool VoidedByPurchaseOrderItem { get; set; }
}
