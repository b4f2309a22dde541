/*
 * Carries the settings for the sales summary report: the dates, in-review and proforma exclusions,
 * an item, and channel customer, customer type and sales rep lists. It also holds switches for
 * totals, gift card sales, voucher sales, channels, viewing all rows and hiding excluded items.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class SalesSummaryReportFilter : BaseReportFilter
    {
        public IList<DateTime> Dates { get; set; }

        public bool ExcludeInReview { get; set; }

        public bool ExcludeProforma { get; set; }

        public long? ItemId { get; set; }

        public IList<long> ChannelCustomerIds { get; set; }

        public IList<long> CustomerTypeIds { get; set; }

        public IList<long> SalesRepIds { get; set; }
        
        public IList<long> AltSalesRepIds { get; set; }

        public bool CalculateTotal { get; set; }

        public bool ExcludeGiftCardSales { get; set; }
        public bool ExcludeVoucherSales { get; set; }

        public bool ExcludeChannels { get; set; }
        public bool ViewAll { get; set; }
        public bool HideExcludeItems { get; set; }

        private IList<long> _salesRepIds;
    }
}
