/*
 * Carries one assembly order line into allocation: item, ordered quantity, optional increase and
 * unit of measure. AssemblyOrderItemId is nullable, so the parameter can be built without a line
 * id.
 */
namespace OMS.Models.Shared.AllocationManager
{
    public class AssemblyOrderItemAllocationParam
    {
        public long? AssemblyOrderItemId { get; set; }

        public long ItemId { get; set; }

        public decimal Ordered { get; set; }

        public decimal? IncreasedQty { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
