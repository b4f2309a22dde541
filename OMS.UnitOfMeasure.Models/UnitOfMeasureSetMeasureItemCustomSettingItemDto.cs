/*
 * A single custom value chosen for one set measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetMeasureItemCustomSettingItemDto
    {
        public decimal Value { get; set; }

        public long UnitOfMeasureSetMeasureId { get; set; }
    }
}
