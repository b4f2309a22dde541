/*
 * Summarizes a vendor with account number, payment terms, phones, a note and recent transactions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.RecentTransaction {
    public class VendorSummaryTransactionDto : BaseDto {
        public string AccountNumber { get; set; }

        public string PaymentTermsType { get; set; }

        /// <summary>
        /// Excluded from JSON by [JsonIgnore], unlike the PaymentTermsType text beside it.
        /// </summary>
        [JsonIgnore]
        public long? PaymentTermId { get; set; }
        
        public string WorkPhone { get; set; }

        public string MobilePhone { get; set; }

        public string Note { get; set; }

        public IList<RecentTransactionItemDto> ResentTransactions { get; set; }
    }
}
