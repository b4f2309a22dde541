using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.PurchaseOrders;

/// <summary>
/// Short form of a purchase request line, for pickers and summaries.
/// </summary>
public class PurchaseOrderRequestListItemShortModel : IdModel
{
    public long? ItemId { get; set; }
    public string? ItemName { get; set; }
    public string? Description { get; set; }
    public decimal Count { get; set; }

    public string? SourceNumber { get; set; }
    public string? CustomerName { get; set; }

    public long? VendorId { get; set; }
    public string? VendorName { get; set; }
    public string? CreatedBy { get; set; }

    /// <summary>
    /// Purchase order lines whose share of this request is already used up.
    /// </summary>
    public IList<long>? FullyUsedPurchaseOrderItemIds { get; set; }

    /// <summary>
    /// True when the request is already used up by the given purchase order line; false for a
    /// line without an id.
    /// </summary>
    public bool IsFullyUsedPurchaseOrderRequestDetailItem(long? purchaseOrderItemId)
    {
        return purchaseOrderItemId.HasValue && FullyUsedPurchaseOrderItemIds?.Contains(purchaseOrderItemId.Value) == true;
    }
    
    public override string ToString()
    {
        // Returns null when ItemName is null.
        return ItemName;
    }
}
