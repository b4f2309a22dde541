/*
 * Carries one work order bill of material line into allocation: item, ordered quantity, optional
 * increase and unit of measure. WorkOrderBillOfMaterialId is nullable, so the parameter can be
 * built without a line id.
 */
namespace OMS.Models.Shared.AllocationManager
{
    public class WorkOrderBillOfMaterialAllocationParam
    {
        public long? WorkOrderBillOfMaterialId { get; set; }

        public long ItemId { get; set; }

        public decimal Ordered { get; set; }

        public decimal? IncreasedQty { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
