/*
 * Carries an order line's name, description, rate, cost, optional quantity and unit, and source
 * line id as a cloneable row.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderComparisonItemModel : NameDto, ICloneable
{
    public string Description { get; set; }
    public decimal Rate { get; set; }
    public decimal Cost { get; set; }
    public decimal? Qty { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string UnitOfMeasure { get; set; }
    public long? SaleOrderItemId { get; set; }

    public string DynamicDictionaryArea { get; set; }

    /// <summary>
    /// Builds a new instance from Id, Name and each property declared here. All of these are value
    /// types or strings, so changing the copy leaves the source unchanged. Callers must cast the
    /// returned object.
    /// </summary>
    public object Clone()
    {
        return new SplitSaleOrderComparisonItemModel
        {
            Id = Id,
            Name = Name,
            Description = Description,
            Rate = Rate,
            Cost = Cost,
            Qty = Qty,
            UnitOfMeasureId = UnitOfMeasureId,
            UnitOfMeasure = UnitOfMeasure,
            SaleOrderItemId = SaleOrderItemId,
            DynamicDictionaryArea = DynamicDictionaryArea
        };
    }
}
