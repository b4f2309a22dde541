/*
 * A quick search hit for an order, extending NameDto with order number, contact, item, tracking,
 * address, assignee, customer or vendor, amount, dates and object type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.QuickSearch;

public class SearchOrderDetailDto : NameDto
{
    public string Description { get; set; }
    public string Barcode { get; set; }
    public string OrderNumber { get; set; }
    public string Phone { get; set; }
    public string ItemName { get; set; }
    public string TrackingNumber { get; set; }
    public string ShipToAddress { get; set; }
    public long? AssignedId { get; set; }
    public string Assigned { get; set; }
    public long? CustomerId { get; set; }
    public long? VendorId { get; set; }
    public decimal? Amount { get; set; }
    public DateTime? CreateDate { get; set; }
    public DateTime? Date { get; set; }
    /// <summary>
    /// Tells which kind of business object the hit points to.
    /// </summary>
    public BusinessObjectType ObjectType { get; set; }
}
