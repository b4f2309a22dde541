/*
 * Compact purchase order request row: the item, description, source number, customer, vendor,
 * count and creator.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestListItemShortDto : BaseDto
{
    public long? ItemId { get; set; }

    public string? ItemName { get; set; }

    public string? Description { get; set; }

    public string? SourceNumber { get; set; }

    public long? CustomerId { get; set; }

    public string? CustomerName { get; set; }

    public string? CustomerDisplayName { get; set; }

    public long? VendorId { get; set; }

    public string? VendorName { get; set; }

    public decimal Count { get; set; }

    /// <summary>
    /// The only string here not marked nullable, though it has no default value.
    /// </summary>
    public string CreatedBy { get; set; }
}
