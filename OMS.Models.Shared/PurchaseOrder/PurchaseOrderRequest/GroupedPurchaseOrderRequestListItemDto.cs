/*
 * Presents one grouped row of purchase order requests, where several related values arrive packed
 * as semicolon-separated strings and are unpacked when read. Each packed string is marked
 * JsonIgnore, so serialized output carries the parsed lists (Customers, RequestIds,
 * RequestNumbers, Sources, CustomerPOs) in their place. The parsed properties are getters with no
 * cache: every read splits the strings again and returns a new list, so changes made to a returned
 * list are not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class GroupedPurchaseOrderRequestListItemDto : BaseDto, IPurchaseOrderRequestListItemDto, IContainsWarehouse
{
    public long? ItemId { get; set; }
    public string ItemName { get; set; }

    [JsonIgnore]
    public string CustomerIdsString { get; set; }

    [JsonIgnore]
    public string CustomerNamesString { get; set; }

    [JsonIgnore]
    public string CustomerDisplayNamesString { get; set; }

    /// <summary>
    /// Pairs up the id, name and optional display-name strings by position, so entry i of each
    /// forms one NameDto. A null or empty id or name string gives an empty list. The names string
    /// needs at least as many entries as ids, and each id must parse as a long, or the getter
    /// throws. A missing display name at position i leaves ExtendedName null. Duplicate ids keep
    /// their first entry: ids "5;7;5" with names "A;B;C" yield 5/A and 7/B.
    /// </summary>
    public IList<NameDto> Customers
    {
        get
        {
            if (string.IsNullOrEmpty(CustomerIdsString) || string.IsNullOrEmpty(CustomerNamesString))
            {
                return new List<NameDto>();
            }

            var ids = CustomerIdsString.Split(';');
            var names = CustomerNamesString.Split(';');
            var displayNames = CustomerDisplayNamesString?.Split(';');

            var customers = new List<NameDto>();
            for (var i = 0; i < ids.Length; i++)
            {
                customers.Add(new NameDto(Convert.ToInt64(ids[i]), names[i])
                {
                    ExtendedName = displayNames?.ElementAtOrDefault(i)
                });
            }

            return customers.DistinctBy(x => x.Id).ToList();
        }
    }

    public long? VendorId { get; set; }
    public string VendorName { get; set; }
    public decimal Count { get; set; }

    public VendorListDto Vendor { get; set; }

    [JsonIgnore]
    public string RequestIdsString { get; set; }
    /// <summary>
    /// A null or empty string gives an empty list; otherwise each segment is parsed as a long, so
    /// "12;40" gives 12 and 40, while an empty segment as in "12;" throws.
    /// </summary>
    public IList<long> RequestIds
    {
        get
        {
            return !string.IsNullOrEmpty(RequestIdsString)
                ? RequestIdsString.Split(';').Select(x => Convert.ToInt64(x)).ToList()
                : new List<long>();
        }
    }

    [JsonIgnore]
    public string RequestNumbersString { get; set; }
    public IList<string> RequestNumbers
    {
        get
        {
            return !string.IsNullOrEmpty(RequestNumbersString)
                ? RequestNumbersString.Split(';').ToList()
                : new List<string>();
        }
    }

    public PurchaseOrderRequestType? RequestType { get; set; }
    public DateTime? RequestDate { get; set; }
    public DateTime? PODate { get; set; }
    public decimal ItemCost { get; set; }
    public ItemType ItemType { get; set; }
    /// <summary>
    /// Derived from Count times ItemCost, rounded by RoundHelper.RoundTotal with midpoint values
    /// away from zero, and left out of JSON output.
    /// </summary>
    [JsonIgnore]
    public decimal TotalCost => RoundHelper.RoundTotal(Count * ItemCost, MidpointRounding.AwayFromZero);
    public decimal SourceAmount { get; set; }

    [JsonIgnore]
    public string SourceIdsString { get; set; }

    [JsonIgnore]
    public string SourceTypesString { get; set; }

    [JsonIgnore]
    public string SourceNumbersString { get; set; }

    /// <summary>
    /// Same positional pairing as Customers, but all three strings must be non-empty, each type
    /// segment is parsed as an int and cast to BusinessObjectType, and duplicate ids are kept.
    /// Names and types need at least as many entries as ids.
    /// </summary>
    public IList<NameDto> Sources
    {
        get
        {
            if (string.IsNullOrEmpty(SourceIdsString) || string.IsNullOrEmpty(SourceNumbersString) || string.IsNullOrEmpty(SourceTypesString))
            {
                return new List<NameDto>();
            }

            var ids = SourceIdsString.Split(';');
            var names = SourceNumbersString.Split(';');
            var types = SourceTypesString.Split(';');

            var sources = new List<NameDto>();
            for (var i = 0; i < ids.Length; i++)
            {
                sources.Add(new NameDto(Convert.ToInt64(ids[i]), names[i], (BusinessObjectType)Convert.ToInt32(types[i])));
            }

            return sources;
        }
    }

    [JsonIgnore]
    public string CustomerPOString { get; set; }
    /// <summary>
    /// Each segment becomes a NameDto with a null id and the segment as its name; duplicate and
    /// empty segments are kept.
    /// </summary>
    public IList<NameDto> CustomerPOs
    {
        get
        {
            return !string.IsNullOrEmpty(CustomerPOString)
                ? CustomerPOString.Split(';').Select(x => new NameDto(null, x)).ToList()
                : new List<NameDto>();
        }
    }
    public bool IsDropShip { get; set; }
    public bool IsExpenseItem { get; set; }
    public long SOCount { get; set; }
    public string Description { get; set; }
    public string UnitOfMeasureName { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? TruckTypeId { get; set; }
    public decimal QuantityOnPurchaseOrders { get; set; }
    public decimal TotalQuantityOnPurchaseOrders { get; set; }
    public string CreatedBy { get; set; }

    /// <summary>
    /// Hidden from JSON, so only the Warehouse name object is serialized.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public NameDto Warehouse { get; set; }

    public IList<NameDescriptionDto> Categories { get; set; }
    public IList<BrandDto> Brands { get; set; }
}
