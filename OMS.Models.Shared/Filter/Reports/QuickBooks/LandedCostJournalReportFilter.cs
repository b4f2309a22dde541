/*
 * Landed cost journal report filter by an optional document type, a list of journal statuses, and
 * a switch to include synced entries.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class LandedCostJournalReportFilter : BaseReportFilter
    {
        public BusinessObjectType? DocumentType { get; set; }
        public IList<LandedCostJournalStatus> Statuses { get; set; }
        public bool IncludeSynced { get; set; }
    }
}
