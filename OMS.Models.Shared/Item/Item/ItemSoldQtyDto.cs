/*
 * Summarizes an item's sales for a stock or reorder view. Sold quantities are split into 30-day
 * buckets, set next to cost, incoming purchase order quantity and availability. Two derived
 * properties combine the stored figures without changing them. Vendors reach clients as a list,
 * while the raw ContainerVendors text is kept out of JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

public class ItemSoldQtyDto : BaseDto, IUnitOfMeasured
{
    public string ItemName { get; set; }

    public string ManufacturerPartNumber { get; set; }

    public string Description { get; set; }

    public string Sku { get; set; }

    public string Vendor { get; set; }

    /// <summary>
    /// 0-30 days passed from request date
    /// </summary>
    public decimal SoldLast30Days { get; set; }

    /// <summary>
    /// 31-60 days passed from request date
    /// </summary>
    public decimal SoldMore30Less60Days { get; set; }

    /// <summary>
    /// 61-90 days passed from request date
    /// </summary>
    public decimal SoldMore60Less90Days { get; set; }

    /// <summary>
    /// 91-120 days passed from request date
    /// </summary>
    public decimal SoldMore90Less120Days { get; set; }

    /// <summary>
    /// Adds only the four 30-day buckets and excludes SoldMore90Days and SoldQty. For example, 5 +
    /// 3 + 2 + 1 gives 11.
    /// </summary>
    public decimal TotalSold120Days
    {
        get { return SoldLast30Days + SoldMore30Less60Days + SoldMore60Less90Days + SoldMore90Less120Days; }
    }

    public decimal SoldMore90Days { get; set; }

    public decimal SoldQty { get; set; }

    public decimal? LastCost { get; set; }

    public decimal? ListCost { get; set; }

    public decimal IncomingPoQty { get; set; }

    public decimal Rate { get; set; }

    public decimal AvailableQty { get; set; }

    public decimal NotReservedQty { get; set; }

    /// <summary>
    /// Floors at zero. Available 10 with NotReserved 4 gives 6, and Available 10 with NotReserved
    /// 12 gives 0, not -2.
    /// </summary>
    public decimal RealAvailableQty
    {
        get { return AvailableQty - NotReservedQty > 0 ? AvailableQty - NotReservedQty : 0; }
    }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    /// <summary>
    /// Raw vendor text not sent to clients; the Vendors list is the serialized form.
    /// </summary>
    [JsonIgnore]
    public string ContainerVendors { get; set; }

    public List<NameDto> Vendors { get; set; }

    public ItemType Type { get; set; }
}
