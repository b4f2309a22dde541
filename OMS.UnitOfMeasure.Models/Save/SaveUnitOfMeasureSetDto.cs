/*
 * Save payload for a unit of measure set: the set header, its measures and its order defaults,
 * each optional.
 */
namespace OMS.UnitOfMeasure.Models.Save
{
    public class SaveUnitOfMeasureSetDto
    {
        public UnitOfMeasureSetSaveDto? Set { get; set; }

        public IList<UnitOfMeasureSetMeasureSaveDto>? Measures { get; set; }

        public IList<UnitOfMeasureSetOrderDefaultsSaveDto>? OrderDefaults { get; set; }
    }
}
