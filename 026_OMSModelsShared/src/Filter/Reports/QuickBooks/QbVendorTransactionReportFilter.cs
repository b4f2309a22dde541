using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    /// <summary>
    /// Criteria for the vendor transaction sync report.
    /// </summary>
    public class QbVendorTransactionReportFilter : BaseReportFilter
    {
        /// <summary>
        /// Long/int pairs, which Newtonsoft writes as Key/Value objects.
        /// </summary>
        public IList<KeyValuePair<long, int>> IdPairs { get; set; }
        public BusinessObjectType? Type { get; set; }
        public long? VendorId { get; set; }
        public bool ViewNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public bool ExcludeZeroAmount { get; set; }
        public bool ShowNeedReSync { get; set; }
    }
}
