/*
 * Exposes a single non-nullable LotQty on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.PickOrder;

public interface IUomPickOrderItemFlipSuggestedLot : IUomObject
{
    decimal LotQty { get; set; }
}
