/*
 * Describes an order line that still holds an unreserved quantity of an item, with its dates,
 * customer, warehouse, costs and unit of measure. The raw order id, number and type are not
 * serialized. Map folds them into the serialized Order.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item;

public class ItemNotReservedDto : IUnitOfMeasured, IUomNotReservedQtyInfo
{
    public DateTime OrderDate { get; set; }

    public DateTime? RequestedShipDate { get; set; }

    /// <summary>
    /// These three fields are the inputs to Map and never reach JSON directly.
    /// </summary>
    [JsonIgnore]
    public long OrderId { get; set; }

    [JsonIgnore]
    public string OrderNumber { get; set; }

    [JsonIgnore]
    public BusinessObjectType OrderType { get; set; }

    public NameDto Order { get; set; }

    public string CustomerName { get; set; }

    public decimal Qty { get; set; }

    public string WarehouseName { get; set; }

    public decimal Cost { get; set; }

    public decimal LandedCost { get; set; }

    public decimal TotalCost { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    /// <summary>
    /// Null when no UnitOfMeasure object is attached.
    /// </summary>
    public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

    /// <summary>
    /// Call this after OrderId, OrderNumber and OrderType are filled. Until then, Order stays
    /// unset.
    /// </summary>
    public void Map()
    {
        Order = new NameDto(OrderId, OrderNumber, OrderType);
    }
}
