using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder.AllocationManagement;

/// <summary>
/// An incoming purchase order line offered on the purchase order tab of the allocation manager.
/// Qty is what can still be reserved from it, ItemQty the line's own quantity.
/// </summary>
public class SaleOrderAllocationManagementPurchaseOrderItemModel : NameDto
{
    public long? PurchaseOrderItemId { get; set; }
    public DateTime Date { get; set; }
    public string Description { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public long? VendorId { get; set; }
    public string Vendor { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public long? StoreId { get; set; }
    public string Store { get; set; }
    public decimal Qty { get; set; }
    public decimal ItemQty { get; set; }
    public decimal? ReservedQty { get; set; }
    public IList<NameDateDto> SltList { get; set; }
}
