/*
 * Customer transaction sync report filter: pairs of a long id and an int, an optional document
 * type and customer, sync and amount switches, and for invoices and customer credits a journal
 * entry switch with its own optional start date.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QbCustomerTransactionReportFilter : BaseReportFilter
    {
        /// <summary>
        /// A list of pairs, so one id may appear with several int values.
        /// </summary>
        public IList<KeyValuePair<long, int>> Ids { get; set; }
        public BusinessObjectType? Type { get; set; }
        public long? CustomerId { get; set; }
        public bool ViewNotSynced { get; set; }
        public bool ViewQBNotSynced { get; set; }
        public bool ViewSynced { get; set; }
        public bool ExcludeZeroAmount { get; set; }
        public bool ShowNeedReSync { get; set; }
        public bool ShowQBNeedReSync { get; set; }
        public bool ExcludeInvoicesWithOnlyExpenses { get; set; }
        public bool UseInvoiceJournalEntry { get; set; }
        public DateTime? InvoiceJournalStartDate { get; set; }
        public bool UseCustomerCreditJournalEntry { get; set; }
        public DateTime? CustomerCreditJournalStartDate { get; set; }
    }
}
