/*
 * One production request row in a list. It holds the source (id, name, business object type), the
 * item with its cost, amount and description, the quantity, an optional customer and customer PO,
 * the warehouse, the production status, the date, the unit of measure and the landed cost.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.ProductionRequest;

public class ProductionRequestListDto : BaseDto, IUnitOfMeasured
{
    public long? SourceId { get; set; }

    public string SourceName { get; set; }

    /// <summary>
    /// Uses the shared BusinessObjectType enum to say what kind of record SourceId refers to.
    /// </summary>
    public BusinessObjectType SourceType { get; set; }

    public long? ItemId { get; set; }

    public string ItemName { get; set; }

    public decimal ItemCost { get; set; }

    public decimal ItemAmount { get; set; }

    public string? ItemDescription { get; set; }

    public decimal Qty { get; set; }

    public long? CustomerId { get; set; }

    public string? CustomerName { get; set; }

    public string? CustomerPO { get; set; }

    public long? WarehouseId { get; set; }

    public string? WarehouseName { get; set; }

    /// <summary>
    /// Stored as a plain int, not as an enum.
    /// </summary>
    public int ProductionStatus { get; set; }

    public DateTime Date { get; set; }

    /// <summary>
    /// Left out of JSON; clients get the unit through the UnitOfMeasure object below.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto? UnitOfMeasure { get; set; }

    public decimal? LandedCostAmount { get; set; }
}
