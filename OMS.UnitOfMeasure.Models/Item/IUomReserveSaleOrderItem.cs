/*
 * Declares a required Ordered quantity with optional allocate, reserve and adjustment quantities.
 * IUomReserveTransferOrderItem has the same shape without ReserveQty.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomReserveSaleOrderItem : IUomObject
{
    decimal Ordered { get; set; }
    decimal? AllocateQty { get; set; }
    decimal? ReserveQty { get; set; }
    decimal? AdjustmentQty { get; set; }
}
