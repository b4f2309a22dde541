/*
 * Concrete count with a unit id.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UomCount : IUomCount
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal Count { get; set; }
    }
}
