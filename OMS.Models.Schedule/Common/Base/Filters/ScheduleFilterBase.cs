/*
 * Shared inputs for schedule queries: Today and Tomorrow shortcuts, an optional date range, order,
 * customer and PO criteria, and zone ids. ScheduleFilter and ShippingScheduleFilter extend it.
 */
using OMS.Models.Shared.Base.Filter;
using System;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common.Base.Filters
{
    public class ScheduleFilterBase: BaseFilter
    {
        public bool Today { get; set; }
        public bool Tomorrow { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public virtual string OrderNumber { get; set; }
        public long? CustomerId { get; set; }
		public string CustomerPO { get; set; }
		public IList<long> ZoneIds { get; set; }
    }
}
