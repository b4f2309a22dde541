/*
 * Movement quantity and available quantity at a location, both in one unit.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomLocationMovementQtyInfo : IUomObject
    {
        decimal Qty { get; set; }

        decimal AvailableQty { get; set; }
    }
}
