/*
 * Named zone summary with a quantity and a per-customer breakdown in CustomerInfos.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common.ScheduleZone
{
    public class ScheduleZoneInfoDto: NameDto
    {
        public decimal Qty { get; set; }

        public IList<ScheduleZoneCustomerInfoDto> CustomerInfos { get; set; }
    }
}
