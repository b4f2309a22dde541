/*
 * Item and vendor ids used to load default purchase order item descriptions, both optional.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrderItem;

public class LoadPurchaseOrderItemDefaultDescriptionsDto : BaseDto
{
    public long? ItemId { get; set; }

    public long? VendorId { get; set; }
}
