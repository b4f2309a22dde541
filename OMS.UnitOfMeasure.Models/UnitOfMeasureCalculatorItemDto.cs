/*
 * Calculator row for a set measure: a named count of some unit, with that unit's id, its measure
 * DTO and a base unit id.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureCalculatorItemDto : BaseDto
    {
        public string? Name { get; set; }

        public decimal? Count { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureSetMeasureDto? UnitOfMeasure { get; set; }

        public long? BaseUnitOfMeasureId { get; set; }
    }
}
