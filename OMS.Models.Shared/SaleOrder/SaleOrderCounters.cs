/*
 * Holds per-status counts of sale orders and estimates, plus balances. It also derives totals that
 * are JSON-ignored, so they are never sent and are rebuilt from the stored counts wherever they
 * are read.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderCounters
    {
        /// <summary>
        /// Sums the five pipeline stages. With pending 2, in process 3, ready 1, partial 4 and
        /// shipped 5, AllCount is 15.
        /// </summary>
        [JsonIgnore]
        public long AllCount => PendingPOCount + InProcessCount + ReadyToShipCount + PartialShippedCount + ShippedCount;

        /// <summary>
        /// The same stages as AllCount but without shipped, so the example above gives 10. Shipped
        /// orders count in AllCount and in ClosedSumCounter.
        /// </summary>
        [JsonIgnore]
        public long OpenCounter => PendingPOCount + InProcessCount + ReadyToShipCount + PartialShippedCount;

        /// <summary>
        /// Adds the six finished-state counts. ShippedCount is the only term shared with AllCount.
        /// </summary>
        [JsonIgnore]
        public long ClosedSumCounter => ClosedCount + VoidCount + ShippedCount + CompletedCount + PickedUpCount + CanceledCount;

        /// <summary>
        /// Adds closed, void and rejected estimates. CompletedEstimatesCount is in neither this sum
        /// nor OpenEstimateCounter.
        /// </summary>
        [JsonIgnore]
        public long ClosedSumEstimateCounter => ClosedEstimatesCount + VoidEstimatesCount + RejectedEstimateCount;

        public long NotStartedCount { get; set; }
        public long DraftSOCount { get; set; }
        public long RequestSOCount { get; set; }
        public long QuotesSOCount { get; set; }
        public long AcknowledgementPendingCount { get; set; }

        public long CreditOnHoldCount { get; set; }
        public long ReadyToProcessCount { get; set; }
        public long EstimatesCount { get; set; }
        /// <summary>
        /// Adds the five open estimate stages, from draft through processed. Rejected, completed,
        /// closed and void estimates are left out.
        /// </summary>
        [JsonIgnore]
        public long OpenEstimateCounter => DraftEstimatesCount + QuotesEstimatesCount + PendingCustomerEstimatesCount + CustomerApprovedEstimatesCount + ProcessedEstimatesCount;
        public long DraftEstimatesCount { get; set; }
        public long QuotesEstimatesCount { get; set; }
        public long PendingCustomerEstimatesCount { get; set; }
        public long CustomerApprovedEstimatesCount { get; set; }
        public long ProcessedEstimatesCount { get; set; }
        public long RejectedEstimateCount { get; set; }
        public long CompletedEstimatesCount { get; set; }
        public long ClosedEstimatesCount { get; set; }
        public long VoidEstimatesCount { get; set; }

        public long PendingPOCount { get; set; }
        public long InProcessCount { get; set; }
        public long ReadyToShipCount { get; set; }
        public long PartialShippedCount { get; set; }
        public long ShippedCount { get; set; }
        public long ClosedCount { get; set; }
        public long VoidCount { get; set; }
        public long CompletedCount { get; set; }
        public long PickedUpCount { get; set; }
        public long CanceledCount { get; set; }
        public long NotReservedCount { get; set; }
        public long BackorderCount { get; set; }

        public long WalkInCount { get; set; }
        public long PastDueCount { get; set; }
        public long ManualHoldCount { get; set; }
        public long OverCreditLimitCount { get; set; }

        public OrderBalancesDto Balances { get; set; }
    }
}
