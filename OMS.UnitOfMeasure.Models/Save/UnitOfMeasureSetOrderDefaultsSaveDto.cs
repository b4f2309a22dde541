/*
 * Order default to save: which business object type uses which measure, named by MeasureName
 * rather than by id.
 */
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.UnitOfMeasure.Models.Save
{
    public class UnitOfMeasureSetOrderDefaultsSaveDto
    {
        public long? Id { get; set; }

        public UnitOfMeasureBusinessObjectType Type { get; set; }

        public string? MeasureName { get; set; }
    }
}
