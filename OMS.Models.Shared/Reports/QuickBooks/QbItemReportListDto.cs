/*
 * Describes one item row of the QuickBooks sync report. It gives the item's id, name, description
 * and ItemType, together with the sync status, QuickBooks id, sync and update dates and resync
 * flag shared with the other ISyncEntityModel rows.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models.QuickBooks;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    public class QbItemReportListDto
        : Base.NameDto, ISyncEntityModel
    {
        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public string? QbId { get; set; }
        public string? Description { get; set; }
        public ItemType ItemType { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public bool? NeedReSync { get; set; }
    }
}
