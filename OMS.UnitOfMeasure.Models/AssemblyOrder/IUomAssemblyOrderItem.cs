/*
 * Assembly order line contract: ordered quantities and item cost, tagged with a unit through the
 * inherited UnitOfMeasureId.
 */
namespace OMS.UnitOfMeasure.Models.AssemblyOrder
{
    public interface IUomAssemblyOrderItem : IUomObject
    {
        decimal? Ordered { get; set; }

        decimal? OrderedInGroup { get; set; }

        decimal? ItemCost { get; set; }
    }
}
