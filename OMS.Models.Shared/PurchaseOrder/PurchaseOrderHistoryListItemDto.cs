/*
 * Adds an order date, vendor name and id, and an amount to NameDto for a history list row.
 */
using OMS.Models.Shared.Base;
using System;


namespace OMS.Models.Shared.PurchaseOrder;

public class PurchaseOrderHistoryListItemDto : NameDto
{
    public DateTime OrderDate { get; set; }
    public string VendorName { get; set; }
    public long VendorId {get;set;}
    public decimal Amount { get; set; }
}
