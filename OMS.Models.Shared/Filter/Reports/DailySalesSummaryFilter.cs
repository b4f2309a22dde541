/*
 * Carries the settings for the daily sales summary report: the dates to cover, sales rep and
 * channel customer lists, and customer, customer type and item choices. It also holds switches for
 * drafts, gift card sales, voucher sales, channels and excluded items, and nothing else.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class DailySalesSummaryFilter: BaseReportFilter
    {
        public IList<DateTime> Dates { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public bool IncludeDraft { get; set; }
        public long? CustomerId { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public long? CustomerTypeId { get; set; }
        public long? ItemId { get; set; }
        public bool ExcludeGiftCardSales { get; set; }
        public bool ExcludeVoucherSales { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool HideExcludeItems { get; set; }
    }
}
