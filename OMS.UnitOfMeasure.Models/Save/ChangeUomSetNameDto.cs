/*
 * Request to rename the unit of measure set with the given Id.
 */
namespace OMS.UnitOfMeasure.Models.Save
{
    public class ChangeUomSetNameDto
    {
        public long Id { get; set; }

        public string? NewName { get; set; }
    }
}
