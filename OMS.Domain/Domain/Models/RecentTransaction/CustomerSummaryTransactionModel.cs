/*
 * Gathers a customer's credit limit and available credit, open balance, sale order count, contact
 * details, preferred delivery method, notes, card names and recent transaction items into one
 * summary object.
 */
namespace OMS.Domain.Models.RecentTransaction
{
    using System.Collections.Generic;

    using OMS.Domain.Base;
    using OMS.Models.Shared.Base;

    public class CustomerSummaryTransactionModel : IdModel
    {
        public decimal CreditLimit { get; set; }

        public decimal AvailableCredit { get; set; }

        public string PreferredDeliveryMethod { get; set; }

        /// <summary>
        /// Nullable, so a missing open balance stays distinct from a zero balance.
        /// </summary>
        public decimal? OpenBalance { get; set; }

        public int SaleOrdersCount { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public IList<RecentTransactionItemModel> ResentTransations { get; set; }

        public IList<NameModel> CreditCards { get; set; }

        public string CustomerNotes { get; set; }
    }
}
