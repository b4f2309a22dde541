/*
 * Gives a named zone's quantity together with its breakdown by customer.
 */
using System.Collections.Generic;
using OMS.Domain.Base;

namespace OMS.Schedule.Common.Models.ShippingZone
{
    public class ScheduleZoneInfoModel : NameModel
    {
        public decimal Qty { get; set; }
        public IList<ScheduleZoneCustomerInfoModel> CustomerInfos { get; set; }
    }
}
