/*
 * Holds optional last and list costs and a required CustomerRate on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomQuotingItem : IUomObject
{
    decimal? LastCost { get; set; }
    decimal? ListCost { get; set; }
    decimal CustomerRate { get; set; }
}
