/*
 * Work order quantity, received quantity and cost per piece in one unit, with an optional list of
 * bill of material parts.
 */
namespace OMS.UnitOfMeasure.Models.WorkOrder
{
    public class UomWorkOrder : IUomWorkOrder
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? ReceivedQty { get; set; }

        public decimal? CostPerPiece { get; set; }

        public IList<UomWorkOrderBillOfMaterialPart>? BillOfMaterials { get; set; }
    }
}
