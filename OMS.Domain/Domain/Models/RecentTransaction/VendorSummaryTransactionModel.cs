/*
 * Vendor summary with account number, payment term, work and mobile phones, a note and the
 * vendor's recent transaction items.
 */
namespace OMS.Domain.Models.RecentTransaction
{
    using System.Collections.Generic;

    using OMS.Models.Shared.Base;

    public class VendorSummaryTransactionModel : IdModel
    {
        public string AccountNumber { get; set; }

        public string PaymentTerm { get; set; }

        public string WorkPhone { get; set; }

        public string MobilePhone { get; set; }

        public string Note { get; set; }

        public IList<RecentTransactionItemModel> ResentTransations { get; set; }
    }
}
