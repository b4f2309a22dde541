/*
 * Payment summary report filter by channels, sales reps and customer types, with customer and
 * sales rep id pairs in which either side may be null.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.Enums;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class CustomerSalesRepPaymentsSummaryFilter : BaseReportFilter
    { 
        public bool IsCustomerFlow { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public IList<long> ChannelIds { get; set; }
        public bool ExcludeChannels { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public IList<KeyValuePair<long?, long?>> CustomerSalesRepIds { get; set; }
        /// <summary>
        /// Not written to JSON by Newtonsoft; it must be set again after any round trip.
        /// </summary>
        [JsonIgnore]
        public CustomerNameType CustomerNameType { get; set; }
    }
}
