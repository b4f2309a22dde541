/*
 * Gives a named customer's quantity within a shipping zone.
 */
using OMS.Domain.Base;

namespace OMS.Schedule.Common.Models.ShippingZone
{
    public class ScheduleZoneCustomerInfoModel : NameModel
    {
        public decimal Qty { get; set; }
    }
}
