/*
 * Describes one vendor row of the QuickBooks sync report. It carries the display name and open
 * balance, plus the same sync status, QuickBooks id, sync and update dates and nullable resync
 * flag as the other ISyncEntityModel rows.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.QuickBooks;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    public class QbVendorListDto
        : IdModel, ISyncEntityModel
    {
        public string? DisplayName { get; set; }
        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public string? QbId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public decimal OpenBalance { get; set; }
        public bool? NeedReSync { get; set; }
    }
}
