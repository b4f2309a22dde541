/*
 * Report filter over ShippingScheduleFilter. Unlike the awaiting-POs report, IsLandscape defaults
 * to false.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Schedule.Common.Filters
{
    public class ShippingScheduleGroupedByZoneReportFilter: ReportFilter<ShippingScheduleFilter>
    {
        public bool IsLandscape { get; set; }
    }
}
