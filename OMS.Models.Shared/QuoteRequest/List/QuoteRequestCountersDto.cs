using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.QuoteRequest;

namespace OMS.Models.Shared.QuoteRequest.List {
    /// <summary>
    /// Status counters for the quote request list.
    /// </summary>
    public class QuoteRequestCountersDto {
        /// <summary>
        /// Computed from the three status counts, so it is never stored. For example, 5 open, 2
        /// closed and 1 reschedule give 8.
        /// </summary>
        public int All => Open + Closed + ReSchedule;

        /// <summary>
        /// Number of Quote requests with status = open
        /// </summary>
        public int Open { get; set; }

        /// <summary>
        /// Number of Quote requests with status = closed
        /// </summary>
        public int Closed { get; set; }

        /// <summary>
        /// Number of Quote requests with status = reschedule
        /// </summary>
        public int ReSchedule { get; set; }

        public QuoteRequestTotalsDto RequestTotals { get; set; }
    }
}
