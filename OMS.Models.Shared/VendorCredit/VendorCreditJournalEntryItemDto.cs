/*
 * One journal entry line of a vendor credit: transaction type, account and an optional amount. The
 * credit id and account id are marked JsonIgnore and left out of JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.VendorCredit;

public class VendorCreditJournalEntryItemDto : IdModel
{
    [JsonIgnore]
    public long VendorCreditId { get; set; }
    public TransactionType TransactionType { get; set; }

    [JsonIgnore]
    public long? ChartOfAccountId { get; set; }
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public decimal? Amount { get; set; }
}
