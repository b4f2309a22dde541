/*
 * Describes one order line that holds quantity of an item: the order, its customer, quantity,
 * warehouse, costs and unit of measure. Order stays null until Map runs, which builds it from
 * OrderId, OrderNumber and OrderType, so Map should be called after those three are filled.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item;

public class SoDraftQtyItemDto : IUnitOfMeasured, IUomNotReservedQtyInfo
{
    public DateTime OrderDate { get; set; }
    public DateTime? RequestedShipDate { get; set; }
    public long OrderId { get; set; }
    public string OrderNumber { get; set; }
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
    /// Null when UnitOfMeasure is null.
    /// </summary>
    public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

    /// <summary>
    /// Replaces Order with a new NameDto on each call; later edits to the three order fields do not
    /// show in Order until Map runs again.
    /// </summary>
    public void Map()
    {
        Order = new NameDto(OrderId, OrderNumber, OrderType);
    }
}
