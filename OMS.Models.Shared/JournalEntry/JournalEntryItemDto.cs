/*
 * One journal entry line: its transaction and entry types, amount and account. DocumentId and
 * ChartOfAccountId are JsonIgnore, so the account is sent only as ChartOfAccount short info.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;

namespace OMS.Models.Shared.JournalEntry
{
    public class JournalEntryItemDto : IdModel
    {
        [JsonIgnore]
        public long DocumentId { get; set; }

        public TransactionType TransactionType { get; set; }

        [JsonIgnore]
        public long? ChartOfAccountId { get; set; }

        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

        public decimal? Amount { get; set; }

        public JournalEntryType Type { get; set; }
    }
}
