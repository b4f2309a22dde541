/*
 * Holds bill counts per status plus order balances; AllCount and SubAll are not stored but summed
 * from their parts each time they are read.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Bill
{
    public class BillCounters
    {
        /// <summary>
        /// Leaves out the proforma, consignment and deleted counts; e.g. 2 in review, 3 open and 5
        /// paid give 10.
        /// </summary>
        public long AllCount => InReviewCount + OpenCount + PaidCount;
        public long ProformaCount { get; set; }
        public long InReviewCount { get; set; }
        public long OpenCount { get; set; }
        public long PaidCount { get; set; }
        public long SubAll => SubPaidCount + SubOpenCount;
        public long SubOpenCount { get; set; }
        public long SubPaidCount { get; set; }
        public long ConsignmentCount { get; set; }
        public long DeletedCount { get; set; }
        public OrderBalancesDto Balances { get; set; }
    }
}
