/*
 * Describes one chart-of-account row of the QuickBooks sync report. It combines the account's id,
 * name and account type with the sync status, QuickBooks id, sync and update dates and nullable
 * resync flag it shares with the other ISyncEntityModel rows.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.QuickBooks;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    public class QbChartOfAccountReportListDto
        : Base.NameDto, ISyncEntityModel
    {
        public string? AccountType { get; set; }
        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public string? QbId { get; set; }
        public DateTime? UpdateDate { get; set; }
        public bool? NeedReSync { get; set; }
    }
}
