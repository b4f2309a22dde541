/*
 * Name and quantity of one customer inside a schedule zone summary.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Common.ScheduleZone
{
    public class ScheduleZoneCustomerInfoDto: NameDto
    {
        public decimal Qty { get; set; }
    }
}
