/*
 * Describes one customer row of the QuickBooks sync report. It carries the customer and company
 * names and the open balance, plus the sync status, QuickBooks id, last sync and update dates and
 * nullable resync flag also found on the other ISyncEntityModel report rows.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.QuickBooks;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    public class QbCustomerListDto
        : IdModel, ISyncEntityModel
    {
        public string? CustomerName { get; set; }
        public string? CompanyName { get; set; }
        public decimal OpenBalance { get; set; }
        
        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public string? QbId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public bool? NeedReSync { get; set; }
    }
}
