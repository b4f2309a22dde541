using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.RecentTransaction {
    /// <summary>
    /// Customer side-panel summary with credit figures, contact details and recent transactions.
    /// </summary>
    public class CustomerSummaryTransactionDto : BaseDto {
        /// <summary>
        /// Both lists start empty so callers can add items without null checks.
        /// </summary>
        public CustomerSummaryTransactionDto() {
            ResentTransactions = new List<RecentTransactionItemDto>();
            CreditCards = new List<NameDto>();
        }

        /// <summary>
        /// Credit Limit
        /// </summary>
        public decimal CreditLimit { get; set; }

        /// <summary>
        /// Available Credit
        /// </summary>
        public decimal AvailableCredit { get; set; }

        /// <summary>
        /// Preferred Delivery Method
        /// </summary>
        public string PreferredDeliveryMethod { get; set; }

        /// <summary>
        /// Open Balance
        /// </summary>
        public decimal? OpenBalance { get; set; }

        /// <summary>
        /// Plain int with no summary comment; zero means no sales orders.
        /// </summary>
        public int SaleOrdersCount { get; set; }

        /// <summary>
        /// Contact Phone Number
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Contact Email
        /// </summary>
        public string Email { get; set; }

        public string CustomerNotes { get; set; }

        /// <summary>
        /// Recent Transactions
        /// </summary>
        public IList<RecentTransactionItemDto> ResentTransactions { get; set; }

        /// <summary>
        /// Credit Cards
        /// </summary>
        public IList<NameDto> CreditCards { get; set; }
    }
}
