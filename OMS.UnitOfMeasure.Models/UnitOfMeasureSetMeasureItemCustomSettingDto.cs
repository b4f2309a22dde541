/*
 * Custom setting for a set measure on an item: a From–To range with a StepSize, the owning set and
 * measure ids, and the unit abbreviation.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetMeasureItemCustomSettingDto : BaseDto
    {
        public decimal From { get; set; }

        public decimal To { get; set; }

        public decimal StepSize { get; set; }

        public long UnitOfMeasureSetMeasureId { get; set; }

        public long UnitOfMeasureSetId { get; set; }

        public string? UnitOfMeasureAbbreviation { get; set; }

        public long ItemId { get; set; }
    }
}
