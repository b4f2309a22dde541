/*
 * One line of a journal entry, holding both local ids and matching QbId strings for its account
 * and customer, plus a SyncToken, an optional amount and its TransactionType.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Journals;

public class JournalEntryItemModel : BaseDto
{
    public string QbId { get; set; }

    public string SyncToken { get; set; }

    public decimal? Amount { get; set; }

    public TransactionType AmountType { get; set; }

    public long? ChartOfAccountId { get; set; }

    public string ChartOfAccountQbId { get; set; }

    public string Memo { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerQbId { get; set; }

    public CustomerType? CustomerType { get; set; }
}
