using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.TransferOrder;

/// <summary>
/// Declares nullable Ordered and AvailableQty quantities on top of IUomObject.
/// </summary>
public interface IUomTransferOrderLineItem : IUomObject
{
    decimal? Ordered { get; set; }
    decimal? AvailableQty { get; set; }
}
