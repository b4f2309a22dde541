/*
 * Holds the audit fields, related rows, action logs, payment-term settings and grand total shown
 * beside one transaction; it has no logic, and every reference property, collections included,
 * stays null until assigned.
 */
namespace OMS.Domain.Models.RecentTransaction
{
    using System.Collections.Generic;

    using OMS.Domain.Models.ActionLog;
    using OMS.Models.Shared.OrderPaymentTerm;

    /// <summary>
    /// Audit and related-document details shown alongside a transaction.
    /// </summary>
    public class RelatedTransactionInfoModel
    {
        /// <summary>
        /// The creator's name and id are separate properties, and nothing here keeps them in step.
        /// </summary>
        public string CreatedBy { get; set; }

        public long? CreatedById { get; set; }

        public System.DateTime? CreatedDate { get; set; }

        public string LastModifiedBy { get; set; }

        public long? LastModifiedById { get; set; }

        public System.DateTime? UpdateDate { get; set; }

        public System.DateTime? AdditionalOrderDate { get; set; }
        
        /// <summary>
        /// Both related lists reuse the recent transaction row type, so each entry carries its own
        /// CanView flag and document type.
        /// </summary>
        public IList<RecentTransactionItemModel> RelatedDocuments { get; set; }

        public IList<RecentTransactionItemModel> RelatedTransactions { get; set; }

        public IList<ActionLogModel> Logs { get; set; }

        public long InventorySourcedCustomerCount { get; set; }

        public bool CanViewProfitAndLoss { get; set; }

        public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }

        /// <summary>
        /// Documents associated with the transaction, by customer id.
        /// </summary>
        public IDictionary<long?, IList<AssociatedDocumentModel>> CustomerIdToAssociatedDocument { get; set; }

        /// <summary>
        /// Has no initializer, so readers must handle a missing total.
        /// </summary>
        public TransactionGrandTotalModel GrandTotalModel { get; set; }
    }
}
