/*
 * Report filter over ShippingScheduleFilter whose page orientation defaults to landscape.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Schedule.Common.Filters
{
    public class ShippingScheduleAwaitingPOsReportFilter: ReportFilter<ShippingScheduleFilter>
    {
        public bool IsLandscape { get; set; } = true;
    }
}
