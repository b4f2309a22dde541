/*
 * Journal cost check report filter by an optional document type, a list of check statuses, and a
 * switch to include OK rows.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class JournalCostCheckReportFilter : BaseReportFilter
    {
        public BusinessObjectType? DocumentType { get; set; }
        public IList<JournalCostCheckStatus> Statuses { get; set; }
        public bool IncludeOk { get; set; }
    }
}
