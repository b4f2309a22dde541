/*
 * Ties a quantity and optional item and unit ids to optional production request, item-group item,
 * sale-order item and assembly-order item ids.
 */
namespace OMS.Models.Schedule.Common
{
    public class ScheduleItemBillOfMaterialProductionRequestInfo
    {
        public long? ProductionRequestId { get; set; }
        public long? ItemGroupItemId { get; set; }
        public long? BasedOnItemGroupItemId { get; set; }
        public long? SaleOrderItemId { get; set; }
        public long? AssemblyOrderItemId { get; set; }

        public decimal Qty { get; set; }
        public long? ItemId { get; set; }
        public long? UnitOfMeasureId { get; set; }
    }
}
