/*
 * Payment detail report filter by customer, channels, sales reps and customer types, with id pairs
 * tagged by business object type.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Payment
{
    public class CustomerSalesRepPaymentsDetailFilter : BaseReportFilter
    {
        public bool IsCustomerFlow { get; set; }
        public long? CustomerId { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool OnlyConnectedToProforma { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public ApplicationType? ApplicationType { get; set; }
        public IList<KeyValuePair<long, BusinessObjectType>> IdPairs { get; set; }
        /// <summary>
        /// Newtonsoft skips this property, so a filter that goes through JSON comes back with the
        /// enum's default value here.
        /// </summary>
        [JsonIgnore]
        public CustomerNameType CustomerNameType { get; set; }
    }
}
