/*
 * Declares only a nullable Weight on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomPurchaseItemAdditionalInfo : IUomObject
{
    decimal? Weight { get; set; }
}
