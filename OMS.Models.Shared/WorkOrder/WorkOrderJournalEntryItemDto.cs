/*
 * One journal entry line of a work order cost posting, with display values derived from its
 * transaction type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderJournalEntryItemDto
    {
        public string AccountType { get; set; }

        public string AccountName { get; set; }

        public decimal? Amount { get; set; }

        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// A raw material decrease shows as negative, e.g. Amount 120 displays as -120; other types
        /// show Amount unchanged, and null stays null.
        /// </summary>
        public decimal? DisplayAmount
        {
            get
            {
                return TransactionType == TransactionType.RawMaterialAssetsDecrease ? -Amount : Amount;
            }
        }

        /// <summary>
        /// Every other type is labelled a finished goods increase.
        /// </summary>
        public string DisplayTransactionType
        {
            get
            {
                return TransactionType == TransactionType.RawMaterialAssetsDecrease ? "Raw Material Assets Decrease" : "Finished Goods Assets Increase";
            }
        }
    }
}
