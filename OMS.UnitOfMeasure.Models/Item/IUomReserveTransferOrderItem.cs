/*
 * Declares a required Ordered quantity plus optional AllocateQty and AdjustmentQty on top of
 * IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomReserveTransferOrderItem : IUomObject
{
    decimal Ordered { get; set; }
    decimal? AllocateQty { get; set; }
    decimal? AdjustmentQty { get; set; }
}
