/*
 * Carries one journal entry line of a bill: a transaction type, an account and an optional amount;
 * the bill and account ids are kept out of JSON, leaving only the account object.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Bill
{
    public class BillJournalEntryItemDto : IdModel
    {
        [JsonIgnore]
        public long BillId { get; set; }
        public TransactionType TransactionType { get; set; }
        [JsonIgnore]
        public long? ChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
        public decimal? Amount { get; set; }
    }
}
