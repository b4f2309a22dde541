/*
 * Holds one row of an item's vendor price history, with a single order reference in place of
 * separate bill or PO fields. The raw order id, number and document type are hidden from JSON. The
 * serialized Order must be assigned from outside, since nothing here builds it.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item;

public class ItemPriceHistoryListItemModel : BaseDto, IUomItemVendorPriceHistory
{
    [JsonIgnore]
    public BusinessObjectType BusinessObjectType { get; set; }

    public long? VendorId { get; set; }

    [JsonIgnore]
    public long OrderId { get; set; }

    [JsonIgnore]
    public string OrderNumber { get; set; }

    public NameDto Order { get; set; }

    public DateTime? OrderDate { get; set; }

    public decimal? VendorListCost { get; set; }

    public decimal? ItemQty { get; set; }

    public decimal? ItemCost { get; set; }

    public decimal? ItemAmount { get; set; }

    public string VendorName { get; set; }

    public string UnitOfMeasure { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    /// <summary>
    /// Delegates to Order, so Order must be set before this is called or a NullReferenceException
    /// follows.
    /// </summary>
    public override string ToString()
    {
        return Order.ToString();
    }
}
