/*
 * Flat, single-request row of the purchase order request list. The customer, request number,
 * source and customer PO are held as scalar properties marked JsonIgnore. Getter-only properties
 * turn them into lists with one entry, or an empty list, and the request id list comes from the
 * row's own Id. Newtonsoft serializes those computed lists in place of the scalars, so the JSON
 * has the same list-valued field names as PurchaseOrderRequestListItemDto. Each getter builds a
 * new list on every read.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class NotGroupedPurchaseOrderRequestListItemDto: BaseDto, IPurchaseOrderRequestListItemDto, IIdModel, IContainsWarehouse
{
    public long? ItemId { get; set; }
    public string? ItemName { get; set; }
    [JsonIgnore]
    public long? CustomerId { get; set; } 
    [JsonIgnore]
    public string? CustomerName { get; set; }
    [JsonIgnore]
    public string? CustomerDisplayName { get; set; }
    /// <summary>
    /// Checks CustomerName only: if the name is null or empty the list is empty, even when
    /// CustomerId is set. Otherwise the single entry is tagged Customer and uses the display name
    /// as ExtendedName.
    /// </summary>
    public IList<NameDto> Customers 
    {
        get
        {
            if (String.IsNullOrEmpty(this.CustomerName))
            {
                return new List<NameDto>();
            }
            return new List<NameDto>()
            {
                new NameDto
                {
                    Id = this.CustomerId,
                    Name = this.CustomerName,
                    ExtendedName = this.CustomerDisplayName,
                    BusinessObjectType = BusinessObjectType.Customer,
                }
            };
        }
    }
    public long? VendorId { get; set; }
    public string? VendorName { get; set; }
    public decimal Count { get; set; }
    public VendorListDto? Vendor { get; set; }
    /// <summary>
    /// Uses the row's own Id as its only request id; for example, Id 42 gives [42], and a null Id
    /// gives an empty list.
    /// </summary>
    public IList<long> RequestIds
    { 
        get
        {
            if (!this.Id.HasValue)
            {
                return new List<long>();
            }

            return new List<long>() { this.Id.Value };
        }
    }

    [JsonIgnore]
    public string? RequestNumber { get; set; }
    /// <summary>
    /// A null or empty RequestNumber gives an empty list; any other value becomes the single
    /// element.
    /// </summary>
    public IList<string> RequestNumbers
    {
        get
        {
            if(String.IsNullOrEmpty(this.RequestNumber))
            {
                return new List<string>();
            }
            
            return new List<string>() { this.RequestNumber };
        }
    }
    public PurchaseOrderRequestType? RequestType { get; set; }
    public DateTime? RequestDate { get; set; }
    public DateTime? PODate { get; set; }
    public decimal ItemCost { get; set; }
    public ItemType ItemType { get; set; }
    [JsonIgnore]
    public decimal TotalCost => RoundHelper.RoundTotal(this.Count * this.ItemCost, MidpointRounding.AwayFromZero);    
    public decimal SourceAmount { get; set; }
    [JsonIgnore]
    public long? SourceId { get; set; }
    [JsonIgnore]
    public int? SourceType { get; set; }
    [JsonIgnore]
    public string? SourceNumber { get; set; }
    /// <summary>
    /// Checks SourceType alone: once a type is set, the entry is built even if SourceId or
    /// SourceNumber is null. The stored int is cast directly to BusinessObjectType.
    /// </summary>
    public IList<NameDto> Sources 
    {
        get
        {
            if (!this.SourceType.HasValue)
            {
                return new List<NameDto>();
            }
            return new List<NameDto>()
            {
                new NameDto
                {
                    Id = this.SourceId,
                    Name = this.SourceNumber,
                    BusinessObjectType = (BusinessObjectType)this.SourceType.Value,
                }
            };
        }
    }

    [JsonIgnore]
    public string? CustomerPO { get; set; }
    /// <summary>
    /// Uses IsNullOrWhiteSpace, unlike the customer and request number wrappers, so a PO made only
    /// of spaces gives an empty list. The entry has a null id and the PO text as its name.
    /// </summary>
    public IList<NameDto> CustomerPOs
    {
        get
        {
            if (String.IsNullOrWhiteSpace(this.CustomerPO))
            {
                return new List<NameDto>();
            }

            return new List<NameDto>()
            {
                new NameDto(null, this.CustomerPO)
            };
        }
    }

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
    /// Left out of JSON; the Warehouse NameDto below is the serialized form.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public NameDto? Warehouse { get; set; }


    public IList<NameDescriptionDto>? Categories { get; set; }
    public IList<Dictionaries.Brand.BrandDto>? Brands { get; set; }
}
