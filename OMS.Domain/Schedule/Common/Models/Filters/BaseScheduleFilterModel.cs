/*
 * Extends BaseFilter with schedule criteria: an optional date range, order number, customer,
 * customer PO and zone identifiers. ScheduleFilterModel and ProductionFilterModel derive from it.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Schedule.Common.Models.Filters
{
    public class BaseScheduleFilterModel : BaseFilter
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string OrderNumber { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerPO { get; set; }
        public IList<long> ZoneIds { get; set; }
    }
}
