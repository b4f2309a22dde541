/*
 * Concrete assembly order item; UnitOfMeasureId satisfies IUomObject through the interface chain,
 * and every numeric field is nullable, so unset values stay null rather than zero.
 */
namespace OMS.UnitOfMeasure.Models.AssemblyOrder
{
    public class UomAssemblyOrderItemModel : IUomAssemblyOrderItemModel
    {
        public decimal? Ordered { get; set; }

        public decimal? OrderedInGroup { get; set; }

        public decimal? ItemCost { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal? OriginalQty { get; set; }
    }
}
