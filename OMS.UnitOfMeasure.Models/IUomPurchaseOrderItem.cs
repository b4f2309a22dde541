/*
 * Purchase order item cost, quantity and available quantity, all nullable and unit-tagged.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomPurchaseOrderItem : IUomObject
    {
        decimal? ItemCost { get; set; }

        decimal? Qty { get; set; }

        decimal? AvailableQty { get; set; }
    }
}
