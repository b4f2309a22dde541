/*
 * Quick search filter for purchase order requests in one required warehouse. It has a drop-ship
 * flag and optional drop-ship purchase order, user, vendor and PO date range criteria.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestQuickSearchFilter : BaseFilter
{
    public long WarehouseId { get; set; }

    public bool IsDropShip { get; set; }

    public long? DropShipPurchaseOrderId { get; set; }

    /// <summary>
    /// Ids of purchase order requests to leave out of the results; null means none are excluded.
    /// </summary>
    public IList<long>? ExceptPoRequestIds { get; set; }

    public long? UserId { get; set; }

    public long? VendorId { get; set; }

    public DateTime? PODateFrom { get; set; }

    public DateTime? PODateTo { get; set; }
}
