/*
 * Holds AR dashboard values on BaseReportFilter, including a nullable RiskTier and user ids.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.ARDashboard;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Reports.ARDashboard
{
    public class ARDashboardFilter : BaseReportFilter
    {
        public string CustomerName { get; set; }
        public long? CustomerId { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public ARDashboardRiskTier? RiskTier { get; set; }
        /// <summary>
        /// Starts true, so a filter made with new, or read from JSON without this field, has it on
        /// until it is set false.
        /// </summary>
        public bool ExcludeInactive { get; set; } = true;
        public bool AssignedToMeOnly { get; set; }
        public long? CurrentUserId { get; set; }
        public long? AssignedUserId { get; set; }
    }
}
