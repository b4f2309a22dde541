/*
 * Quantity entry with an optional unit of measure id.
 */
namespace OMS.Models.Shared.Base
{
    public class IdUomQtyDto : IdQtyDto
    {
        public long? UnitOfMeasureId { get; set; }
    }
}
