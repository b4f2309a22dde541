using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Bill.ProfitAndLoss
{
    /// <summary>
    /// Query filter for one Bill's profit-and-loss report; BillId is required, and the nullable ids
    /// narrow the result further.
    /// </summary>
    public class BillProfitAndLossFilter : BaseFilter
    {

        public long BillId { get; set; }

        /// <summary>
        /// Null leaves all items of the Bill in the result.
        /// </summary>
        public long? BillItemId { get; set; }

        /// <summary>
        /// Filters the result set to a single underlying inventory item.
        /// </summary>
        public long? ItemId { get; set; }
    }
}
