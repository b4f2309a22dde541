/*
 * Minimal order item shape: item id and unit id, both nullable.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUnitOfMeasuredOrderItem
    {
        long? ItemId { get; set; }

        long? UnitOfMeasureId { get; set; }
    }
}
