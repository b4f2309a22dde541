/*
 * Daily payment summary filter holding a list of dates plus sales rep, channel and customer type
 * id lists, a channel exclusion switch and a view-all switch.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class PaymentDailySummaryFilter : BaseReportFilter
    {
        public IList<DateTime> Dates { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool ViewAll { get; set; }
    }
}
