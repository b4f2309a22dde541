/*
 * Request to save a journal entry: number and date, the from and to entities as id-and-name pairs,
 * transaction type, amount, memo and number, with Id from IdModel.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.JournalEntry;

namespace OMS.Models.Shared.JournalEntry
{
    public class SaveJournalEntryModel : IdModel
    {
        public string JournalNumber { get; set; }

        public DateTime? JournalDate { get; set; }

        public NameDto EntityFrom { get; set; }

        public NameDto EntityTo { get; set; }

        public JournalTransactionType TransactionType { get; set; }

        public decimal? Amount { get; set; }

        public string Memo { get; set; }

        public string Number { get; set; }
    }
}
