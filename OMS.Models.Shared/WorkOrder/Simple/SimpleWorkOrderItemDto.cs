/*
 * One item line of a simple work order, job or task. It can name an item by id or by free text,
 * and it carries a quantity, a unit and an optional link back to a line of another order. The JSON
 * carries the UnitOfMeasure object, not its id.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderItemDto : BaseDto, IUnitOfMeasured
{
    /// <summary>
    /// Each new instance gets a fresh Guid, so items can be told apart before they have a database
    /// id. A value sent in JSON overwrites it after construction.
    /// </summary>
    public SimpleWorkOrderItemDto() => UniqueIdentifier = Guid.NewGuid();

    public Guid UniqueIdentifier { get; set; }
    public long? SimpleWorkOrderJobId { get; set; } // null если у самого SimpleWorkOrder
    public long? ItemId { get; set; }

    // Ситуация, когда позиция создана из накладной, при этом товар не указан.
    public string Name { get; set; }
    public decimal? Qty { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public string Description { get; set; }

    /// <summary>
    /// This Guid is not nullable, so an item with no link holds Guid.Empty.
    /// </summary>
    public Guid LinkedToOrderItemUniqueIdentifier { get; set; }
    public long? LinkedToOrderItemId { get; set; }
    public BusinessObjectType LinkedToOrderItemType { get; set; }
}
