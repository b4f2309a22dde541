/*
 * Payment criteria on BaseFilter: an optional id list and a nullable date range.
 */
using OMS.Models.Shared.Base.Filter;

using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Payments
{
    public class PaymentFilter : BaseFilter
    {
        public IList<long> Ids { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }
    }
}
