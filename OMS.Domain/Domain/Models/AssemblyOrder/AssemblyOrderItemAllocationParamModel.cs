/*
 * Carries the inputs for one item's allocation: item, ordered quantity, optional increase,
 * optional order line and unit.
 */
namespace OMS.Domain.Models.AssemblyOrder
{
    public class AssemblyOrderItemAllocationParamModel
    {
        public long? AssemblyOrderItemId { get; set; }
        public long ItemId { get; set; }
        
        public decimal Ordered { get; set; }
        
        public decimal? IncreasedQty { get; set; }
        
        public long? UnitOfMeasureId { get; set; }
    }
}
