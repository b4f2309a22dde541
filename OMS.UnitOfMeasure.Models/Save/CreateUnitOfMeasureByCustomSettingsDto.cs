/*
 * Request to create units for an item from custom setting values, with an optional customer id.
 */
namespace OMS.UnitOfMeasure.Models.Save
{
    public class CreateUnitOfMeasureByCustomSettingsDto
    {
        public long ItemId { get; set; }

        public IList<UnitOfMeasureSetMeasureItemCustomSettingItemDto>? CustomSettings { get; set; }

        public long? CustomerId { get; set; }
    }
}
