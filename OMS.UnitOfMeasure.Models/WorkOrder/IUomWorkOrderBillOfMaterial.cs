/*
 * Declares nullable Qty, AllocatedQty, RealAvailableQty, ScannedQty and OriginalQty for a bill of
 * materials entry on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.WorkOrder;

public interface IUomWorkOrderBillOfMaterial : IUomObject
{
    decimal? Qty { get; set; }
    decimal? AllocatedQty { get; set; }
    decimal? RealAvailableQty { get; set; }
    decimal? ScannedQty { get; set; }
    decimal? OriginalQty { get; set; }
}
