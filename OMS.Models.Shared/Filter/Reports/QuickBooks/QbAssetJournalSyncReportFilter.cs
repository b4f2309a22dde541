/*
 * Asset journal sync report filter by an optional document type, sync statuses and cost flags,
 * with a switch to include synced entries.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbAssetJournalSyncReportFilter : BaseReportFilter
    {
        public BusinessObjectType? DocumentType { get; set; }
        public IList<QbJournalSyncStatus> Statuses { get; set; }
        public bool IncludeSynced { get; set; }
        public IList<QbJournalCostFlag> CostFlags { get; set; }
    }
}
