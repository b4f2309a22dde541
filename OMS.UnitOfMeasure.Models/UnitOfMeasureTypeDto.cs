/*
 * A unit type with its list of units.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureTypeDto : NameDto
    {
        public IList<UnitOfMeasureDto>? UnitsOfMeasure { get; set; }
    }
}
