using System.Collections.Generic;

namespace OMS.Schedule.Shipping.Services
{
    /// <summary>
    /// One picker for every listed shipping schedule entry.
    /// </summary>
    public class ShippingSchedulesUpdatePickerDto
    {
        public long PickerId { get; set; }
        public IList<long> ShippingScheduleIds { get; set; }
    }
}
