/*
 * Grouped row of the purchase order request list. The customers, request ids, request numbers,
 * sources and customer POs are plain list properties that are set directly. With them come the
 * vendor, the count and item cost, the quantities already on purchase orders, the warehouse,
 * categories and brands.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestListItemDto : BaseDto
{
    public long? ItemId { get; set; }
    public string? ItemName { get; set; }
    public IList<NameDto> Customers { get; set; }
    public long? VendorId { get; set; }
    public string? VendorName { get; set; }
    public decimal Count { get; set; }
    public VendorListDto? Vendor { get; set; }
    /// <summary>
    /// Set as a whole list, unlike the flat row, which builds this list from its single Id.
    /// </summary>
    public IList<long> RequestIds { get; set; }
    public IList<string> RequestNumbers { get; set; }
    public PurchaseOrderRequestType? RequestType { get; set; }
    public DateTime? RequestDate { get; set; }
    public DateTime? PODate { get; set; }
    public decimal ItemCost { get; set; }
    public ItemType ItemType { get; set; }
    [JsonIgnore]
    public decimal TotalCost => RoundHelper.RoundTotal(this.Count * this.ItemCost, MidpointRounding.AwayFromZero);    
    public decimal SourceAmount { get; set; }
    public IList<NameDto> Sources { get; set; }
    public IList<NameDto> CustomerPOs { get; set; }
    public bool IsDropShip { get; set; }
    public bool IsExpenseItem { get; set; }
    public long SOCount { get; set; }
    public string? Description { get; set; }
    public string? UnitOfMeasureName { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? TruckTypeId { get; set; }
    public decimal QuantityOnPurchaseOrders { get; set; }
    public decimal TotalQuantityOnPurchaseOrders { get; set; }
    public string? CreatedBy { get; set; }
    /// <summary>
    /// Not serialized; clients read the Warehouse NameDto in its place.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public NameDto? Warehouse { get; set; }

    public IList<NameDescriptionDto>? Categories { get; set; }
    public IList<BrandDto>? Brands { get; set; }
}
