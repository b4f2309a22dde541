/*
 * Links a purchase order item id to the number of its purchase order, which may be null.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrderItem;

public class PurchaseOrderNumberByItemDto
{
    public long PurchaseOrderItemId { get; set; }

    public string? PONumber { get; set; }
}
