/*
 * Narrows the base schedule filter to a tab, an item, unread rows and rows that have shipping
 * scheduled.
 */
using OMS.Models.Schedule.Common.Enums;

namespace OMS.Schedule.Common.Models.Filters
{
    public class ScheduleFilterModel : BaseScheduleFilterModel
    {
        public ScheduleTabs Tab { get; set; }
        public bool OnlyShippingScheduled { get; set; }
        public bool Unread { get; set; }
        public long? ItemId { get; set; }
    }
}
