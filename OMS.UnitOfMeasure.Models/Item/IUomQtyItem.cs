/*
 * Declares a single non-nullable Qty on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomQtyItem : IUomObject
{
    decimal Qty { get; set; }
}
