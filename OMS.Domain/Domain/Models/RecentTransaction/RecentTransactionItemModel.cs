/*
 * Describes one recent transaction: its document type, date, amounts, name, group, parent and
 * related quotes, with ToString giving the group and name for display.
 */
namespace OMS.Domain.Models.RecentTransaction
{
    using OMS.Models.Shared.Base;
    using OMS.Shared.Common.Enums;

    using System;
    using System.Collections.Generic;

    public class RecentTransactionItemModel : IdModel
    {
        /// <summary>
        /// Starts RelatedQuotes as an empty list, so it can be enumerated without a null check
        /// unless a caller later sets it to null.
        /// </summary>
        public RecentTransactionItemModel()
        {
            this.RelatedQuotes = new List<RecentTransactionQuoteModel>();
        }

        public BusinessObjectType TransactionDocumentType { get; set; }

        public bool CanView { get; set; }

        public DateTime Date { get; set; }

        public decimal? Amount { get; set; }

        public decimal? ApplyedAmount { get; set; }

        public string Name { get; set; }

        public long? GroupId { get; set; }

        public string GroupName { get; set; }

        public bool IsHighlighted { get; set; }

        /// <summary>
        /// False when Name is null and when it is empty.
        /// </summary>
        public bool IsNameDefined => !string.IsNullOrEmpty(this.Name);

        /// <summary>
        /// The document type as text, e.g. "PurchaseOrder"; compared with a page type's name.
        /// </summary>
        public string OrderDocTypeText => this.TransactionDocumentType.ToString();

        public long? ParentId { get; set; }

        public IList<RecentTransactionQuoteModel> RelatedQuotes { get; set; }

        /// <summary>
        /// Example: group "Orders" and name "SO-5" give "Group: Orders, Name: SO-5".
        /// </summary>
        public override string ToString()
        {
            return $"Group: {this.GroupName}, Name: {this.Name}";
        }
    }
}
