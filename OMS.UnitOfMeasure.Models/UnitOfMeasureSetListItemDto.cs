/*
 * List row for a set, showing type and default unit by name.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetListItemDto : NameDto
    {
        public string? TypeName { get; set; }

        public string? DefaultUnitOfMeasureName { get; set; }
    }
}
