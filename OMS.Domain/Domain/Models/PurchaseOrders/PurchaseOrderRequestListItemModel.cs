/*
 * One row of a purchase order request list. It holds the vendor, the request Ids and numbers it
 * covers, dates, costs, quantities, item data, and the sources, customer POs and customers behind
 * it. All members are plain settable properties, and the collections have no initializer.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderRequestListItemModel : BaseDto
{
    public VendorListDto Vendor { get; set; }

    /// <summary>
    /// RequestIds and RequestNumbers are separate lists; nothing here keeps them the same length or
    /// order.
    /// </summary>
    public IList<long> RequestIds { get; set; }

    public IList<string> RequestNumbers { get; set; }
    
    /// <summary>
    /// RequestType is a string kept beside the nullable RequestTypeValue enum; the two are set
    /// independently.
    /// </summary>
    public string RequestType { get; set; }
    public PurchaseOrderRequestType? RequestTypeValue { get; set; }
    
    public DateTime? RequestDate { get; set; }
    public DateTime? PODate { get; set; }

    /// <summary>
    /// The date the requested goods were promised for.
    /// </summary>
    public DateTime? PromisedDate { get; set; }

    public decimal ItemCost { get; set; }
    public decimal TotalCost { get; set; }
    public decimal SourceAmount { get; set; }

    public bool IsDropShip { get; set; }

    public long SOCount { get; set; }

    public bool IsExpenseItem { get; set; }
    public string? Description { get; set; }
    public string? UnitOfMeasureName { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? TruckTypeId { get; set; }

    public decimal QuantityOnPurchaseOrders { get; set; }
    public decimal TotalQuantityOnPurchaseOrders { get; set; }

    public List<NameDescriptionDto> Categories { get; set; }
    public List<BrandDto> Brands { get; set; }

    public NameDto Warehouse { get; set; }

    public string? ItemName { get; set; }
    public decimal Count { get; set; }

    public IList<NameDto> Sources { get; set; }
    public IList<NameDto> CustomerPOs { get; set; }
    public IList<NameDto> Customers { get; set; }

    /// <summary>
    /// Stored apart from Vendor and not derived from it, unlike PurchaseOrderModel.VendorId.
    /// </summary>
    public long? VendorId { get; set; }

    public long? ItemId { get; set; }
    public ItemType ItemType { get; set; }

    public string? CreatedBy { get; set; }
}
