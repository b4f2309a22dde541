/*
 * Selects invoice item history by item ids, an optional date range and a customer, along with a
 * current credit id.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class InvoiceItemListHistoryFilter : BaseFilter
    {
        public IList<long> ItemIds { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public long? CustomerId { get; set; }
        public long? CurrentCreditId { get; set; }
    }
}
