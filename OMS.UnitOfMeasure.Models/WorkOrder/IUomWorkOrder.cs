/*
 * Holds an optional quantity, received quantity and cost per piece. Its BillOfMaterials property
 * is a list of UomWorkOrderBillOfMaterialPart entries.
 */
using System.Collections.Generic;
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.WorkOrder;

public interface IUomWorkOrder : IUomObject
{
    decimal? Qty { get; set; }
    decimal? ReceivedQty { get; set; }
    decimal? CostPerPiece { get; set; }
    IList<UomWorkOrderBillOfMaterialPart> BillOfMaterials { get; set; }
}
