/*
 * Row of a deposit list, built on NumberDto and exposed through the list-item, id and sync-entity
 * interfaces. Besides total, date, source and target account, it carries an EntitySyncStatus and
 * the QbId string.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.QuickBooks;

namespace OMS.Models.Shared.Deposit
{
    public class DepositListItemModel : NumberDto, IBaseListItemModel, IIdModel, ISyncEntityModel
    {
        /// <summary>
        /// TotalAmount is nullable, so a row can carry no amount at all.
        /// </summary>
        public decimal? TotalAmount { get; set; }
        public DateTime? Date { get; set; }
        public long? SourceId { get; set; }
        public ChartOfAccountShortInfoDto ToChartOfAccount { get; set; }
        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public string QbId { get; set; }
    }
}
