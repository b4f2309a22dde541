using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Receiving;

/// <summary>
/// Represents a single row in the Receiving by Item Detail report.
/// Contains item details, PO information, receiving quantities/amounts, returns, costs, and inventory data.
/// </summary>
public class ReceivingByItemDetailListItemDto : NumberDto
{
    /// <summary>
    /// Gets or sets the type of the order (e.g., Purchase Order Item or SLT Item).
    /// </summary>
    public BusinessObjectType OrderType { get; set; }

    /// <summary>
    /// Gets or sets the item identifier.
    /// </summary>
    public long? ItemId { get; set; }

    /// <summary>
    /// Gets or sets the item name.
    /// </summary>
    public string ItemName { get; set; }

    /// <summary>
    /// Gets or sets the item description.
    /// </summary>
    public string ItemDescription { get; set; }

    /// <summary>
    /// Gets or sets the unit of measure abbreviation.
    /// </summary>
    public string UomAbbreviation { get; set; }

    /// <summary>
    /// String of vendor IDs.
    /// </summary>
    [JsonIgnore]
    public string VendorIdsStr { get; set; }

    /// <summary>
    /// Gets or sets the list of vendor IDs associated with this item.
    /// </summary>
    [JsonIgnore]
    public IList<long> VendorIds { get; set; }

    /// <summary>
    /// Gets or sets the list of vendors with their names.
    /// </summary>
    public IList<NameDto> Vendors { get; set; }

    /// <summary>
    /// String of PO IDs.
    /// </summary>
    [JsonIgnore]
    public string POIdsStr { get; set; }

    /// <summary>
    /// Gets or sets the list of purchase order IDs associated with this item.
    /// </summary>
    [JsonIgnore]
    public IList<long> POIds { get; set; }

    /// <summary>
    /// String of SLT IDs.
    /// </summary>
    [JsonIgnore]
    public string SltIdsStr { get; set; }

    /// <summary>
    /// Gets or sets the list of SLT IDs associated with this item.
    /// </summary>
    [JsonIgnore]
    public IList<long> SltIds { get; set; }

    /// <summary>
    /// Gets or sets the list of purchase order dates.
    /// </summary>
    public IList<NameDto> PurchaseOrderDates { get; set; }

    /// <summary>
    /// Gets or sets the list of purchase order references.
    /// </summary>
    public IList<NameDto> PurchaseOrders { get; set; }

    /// <summary>
    /// Gets or sets the list of SLTs.
    /// </summary>
    public IList<NameDto> Slts { get; set; }

    /// <summary>
    /// Gets or sets the list of vendor PO numbers.
    /// </summary>
    public IList<NameDto> VendorPoNumbers { get; set; }

    /// <summary>
    /// Gets or sets the list of expected dates.
    /// </summary>
    public IList<NameDto> ExpectedDates { get; set; }

    /// <summary>
    /// Gets or sets the list of purchase order statuses.
    /// </summary>
    public IList<NameDto> PurchaseOrderStatuses { get; set; }

    /// <summary>
    /// Gets or sets the quantity on purchase order for this item.
    /// </summary>
    public decimal? QtyOnPurchaseOrder { get; set; }

    /// <summary>
    /// Gets or sets the open on-order quantity remaining for this item.
    /// </summary>
    public decimal? OpenOnOrderQty { get; set; }

    /// <summary>
    /// Gets or sets the purchase order amount for this item.
    /// </summary>
    public decimal? PurchaseOrderAmount { get; set; }

    /// <summary>
    /// Gets or sets the open purchase order amount for this item.
    /// </summary>
    public decimal? POOpenAmount { get; set; }

    /// <summary>
    /// Gets or sets the total received quantity for this item.
    /// </summary>
    public decimal? ReceivedQty { get; set; }

    /// <summary>
    /// Gets or sets the total received amount for this item.
    /// </summary>
    public decimal? ReceivedAmount { get; set; }

    /// <summary>
    /// Gets or sets the reference number.
    /// </summary>
    public string ReferenceNumber { get; set; }

    /// <summary>
    /// Gets or sets the total return quantity for this item.
    /// </summary>
    public decimal? ReturnQty { get; set; }

    /// <summary>
    /// Gets or sets the total return amount for this item.
    /// </summary>
    public decimal? ReturnAmount { get; set; }

    /// <summary>
    /// Gets or sets the landed cost for this item.
    /// </summary>
    public decimal? LandedCost { get; set; }

    /// <summary>
    /// Gets or sets the total cost for this item.
    /// </summary>
    public decimal? TotalCost { get; set; }

    /// <summary>
    /// Gets or sets the quantity available in stock for this item.
    /// </summary>
    public decimal? AvailableInStockQty { get; set; }

    /// <summary>
    /// Gets or sets the quantity allocated for this item.
    /// </summary>
    public decimal? AllocatedQty { get; set; }

    /// <summary>
    /// Gets or sets the total cost of items currently in stock.
    /// </summary>
    public decimal? TotalCostInStock { get; set; }

    /// <summary>
    /// Gets or sets the total quantity sold for this item.
    /// </summary>
    public decimal? TotalSold { get; set; }

    /// <summary>
    /// Gets or sets the warehouse identifier.
    /// </summary>
    public long? WarehouseId { get; set; }

    /// <summary>
    /// Gets or sets the warehouse name.
    /// </summary>
    public string WarehouseName { get; set; }
}
