/*
 * A unit of measure set with its type id, default unit id, member measures and per-business-object
 * order defaults; both lists are nullable.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetDto : NameDto
    {
        public long UnitOfMeasureTypeId { get; set; }

        public long DefaultUnitOfMeasureId { get; set; }

        public IList<UnitOfMeasureSetMeasureDto>? Measures { get; set; }

        public IList<UnitOfMeasureSetOrderDefaultDto>? OrderMeasures { get; set; }
    }
}
