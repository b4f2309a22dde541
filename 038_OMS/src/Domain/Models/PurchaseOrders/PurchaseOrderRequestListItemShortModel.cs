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
    
    public override string ToString()
    {
        // Returns null when ItemName is null.
        return ItemName;
    }
}
