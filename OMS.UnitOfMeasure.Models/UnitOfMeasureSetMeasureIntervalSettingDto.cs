/*
 * A From–To range tied to one set measure and one item.
 */
using OMS.Models.Shared.Base;

namespace OMS.UnitOfMeasure.Models
{
    public class UnitOfMeasureSetMeasureIntervalSettingDto : BaseDto
    {
        public decimal From { get; set; }

        public decimal To { get; set; }

        public long UnitOfMeasureSetMeasureId { get; set; }

        public long ItemId { get; set; }
    }
}
