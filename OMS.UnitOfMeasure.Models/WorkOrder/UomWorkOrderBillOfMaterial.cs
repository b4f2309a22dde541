/*
 * A bill of material part, identified by Guid, has an optional units-per-quantity figure and no
 * unit id of its own. A material line holds quantity, allocated, real available, scanned and
 * original quantities, all nullable, under one unit.
 */
namespace OMS.UnitOfMeasure.Models.WorkOrder
{
    public class UomWorkOrderBillOfMaterialPart
    {
        public Guid Guid { get; set; }

        public decimal? UnitsPerQty { get; set; }
    }

    public class UomWorkOrderBillOfMaterial : IUomWorkOrderBillOfMaterial
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? AllocatedQty { get; set; }

        public decimal? RealAvailableQty { get; set; }

        public decimal? ScannedQty { get; set; }

        public decimal? OriginalQty { get; set; }
    }
}
