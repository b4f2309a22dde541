/*
 * Gathers audit details for one transaction: who created it, who last changed it, and when. It
 * also holds shipping data, related documents, related transactions and action logs, plus a
 * customer count and a profit-and-loss view flag.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.RecentTransaction {
    public class RelatedTransactionInfoDto {
        public string CreatedBy { get; set; }

        public long? CreatedById { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? AdditionalOrderDate { get; set; }

        public string LastModifiedBy { get; set; }

        public long? LastModifiedById { get; set; }

        public DateTime? UpdateDate { get; set; }

        public DateTime? ShippedOn { get; set; }

        public string ShippedByName { get; set; }

        /// <summary>
        /// None of the three lists has an initializer, so each is null until assigned.
        /// </summary>
        public IList<RecentTransactionItemDto> RelatedDocuments { get; set; }

        public IList<RecentTransactionItemDto> RelatedTransactions { get; set; }

        public IList<ActionLogDto> Logs { get; set; }

        public long InventorySourcedCustomerCount { get; set; }

        public bool CanViewProfitAndLoss { get; set; }
    }
}
