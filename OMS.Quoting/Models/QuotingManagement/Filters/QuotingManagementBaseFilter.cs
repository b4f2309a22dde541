/*
 * The shared quoting management filter: an optional customer and an optional delivery date range.
 */
using System;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Quoting.Models.QuotingManagement.Filters
{
    public class QuotingManagementBaseFilter : BaseFilter
    {
        public long? CustomerId { get; set; }

        public DateTime? DeliveryDateFrom { get; set; }

        public DateTime? DeliveryDateTo { get; set; }
    }
}
