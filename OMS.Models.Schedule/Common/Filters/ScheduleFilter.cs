/*
 * Adds the selected tab, an item id and two flags to ScheduleFilterBase. When Tab is not set it is
 * Unscheduled, value 0.
 */
using OMS.Models.Schedule.Common.Base.Filters;
using OMS.Models.Schedule.Common.Enums;

namespace OMS.Models.Schedule.Common.Filters;

public class ScheduleFilter: ScheduleFilterBase
{
	public ScheduleTabs Tab { get; set; }
	public bool OnlyShippingScheduled { get; set; }
    public bool Unread { get; set; }
	public long? ItemId { get; set; }
}
