/*
 * Bill line item contract: nullable cost and quantity values beside two non-nullable inventory
 * quantities, all tied to one unit of measure.
 */
namespace OMS.UnitOfMeasure.Models.Bill
{
    public interface IUomBillLineItem : IUomObject
    {
        decimal? ItemCost { get; set; }

        decimal? InitialItemCost { get; set; }

        decimal AllocatedInventoriesQty { get; set; }

        decimal ShippedInventoriesQty { get; set; }

        decimal? Qty { get; set; }
    }
}
