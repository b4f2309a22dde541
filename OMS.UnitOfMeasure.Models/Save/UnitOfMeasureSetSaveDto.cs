/*
 * Set header to save: optional Id, name, unit type id and default unit id.
 */
namespace OMS.UnitOfMeasure.Models.Save
{
    public class UnitOfMeasureSetSaveDto
    {
        public long? Id { get; set; }

        public string? Name { get; set; }

        public long UnitOfMeasureTypeId { get; set; }

        public long DefaultUnitOfMeasureId { get; set; }
    }
}
