/*
 * Base quoting filter adding an optional customer and a delivery date range.
 */
using OMS.Models.Shared.Base.Filter;
using System;

namespace OMS.Quoting.Models.QuotingManagement
{
    public class QuotingManagementBaseFilter : BaseFilter
    {
        public long? CustomerId { get; set; }

        /// <summary>
        /// Both bounds are nullable, so either end of the range may be left open.
        /// </summary>
        public DateTime? DeliveryDateFrom { get; set; }

        public DateTime? DeliveryDateTo { get; set; }
    }
}
