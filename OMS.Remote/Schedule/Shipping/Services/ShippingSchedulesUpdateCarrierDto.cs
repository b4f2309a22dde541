using System.Collections.Generic;

namespace OMS.Schedule.Shipping.Services
{
    /// <summary>
    /// One carrier for every listed shipping schedule entry.
    /// </summary>
    public class ShippingSchedulesUpdateCarrierDto
    {
        public long CarrierId { get; set; }
        public IList<long> ShippingScheduleIds { get; set; }
    }
}
