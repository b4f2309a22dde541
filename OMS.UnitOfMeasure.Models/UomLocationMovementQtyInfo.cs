/*
 * Concrete movement quantity and available quantity, both defaulting to zero, with a unit id.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UomLocationMovementQtyInfo : IUomLocationMovementQtyInfo
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal Qty { get; set; }

        public decimal AvailableQty { get; set; }
    }
}
