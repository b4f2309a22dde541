/*
 * A quick search list row extending NameDto, carrying order header fields together with line
 * fields such as item, quantity, price, cost and discount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.QuickSearch;

public class SearchOrderListDto : NameDto
{
    public long? AssignedId { get; set; }
    public string Assigned { get; set; }
    public decimal? Amount { get; set; }
    public long? ItemId { get; set; }
    public string Description { get; set; }
    public string Barcode { get; set; }
    public string OrderNumber { get; set; }
    public string Phone { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public string TrackingNumber { get; set; }
    /// <summary>
    /// Adds a card payment number, which the detail DTO does not carry.
    /// </summary>
    public string CardPaymentNumber { get; set; }
    public long? CustomerId { get; set; }
    public long? VendorId { get; set; }
    /// <summary>
    /// Quantity, price, cost and discount are all nullable and stay null when not filled.
    /// </summary>
    public decimal? ItemQty { get; set; }
    public decimal? Price { get; set; }
    public decimal? Cost { get; set; }
    public decimal? Discount { get; set; }
    public string Department { get; set; }
    public string ShipToAddress { get; set; }
    public string BuyerName { get; set; }
    public BusinessObjectType ObjectType { get; set; }
    public DateTime? CreateDate { get; set; }
    public DateTime? Date { get; set; }
}
