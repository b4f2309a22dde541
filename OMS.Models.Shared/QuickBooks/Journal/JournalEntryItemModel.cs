/*
 * One line of a journal entry: an amount with its transaction type, an account, a memo and an
 * optional customer, each local id paired with a Qb id.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.QuickBooks.Journal;

public class JournalEntryItemModel : BaseDto
{
    public string QbId { get; set; }
    public string SyncToken { get; set; }
    public decimal? Amount { get; set; }
    /// <summary>
    /// Amount is paired with AmountType rather than split into debit and credit fields.
    /// </summary>
    public TransactionType AmountType { get; set; }
    public long? ChartOfAccountId { get; set; }
    public string ChartOfAccountQbId { get; set; }
    public string ChartOfAccountName { get; set; }
    public string Memo { get; set; }
    public long? CustomerId { get; set; }
    public string CustomerQbId { get; set; }
    public CustomerType? CustomerType { get; set; }
}
