/*
 * Carries an unlinked payment by id and owner, with its date, cash, check and card parts, an
 * optional sales representative and an optional accounting account.
 */
using OMS.Models.Shared.Check.Save;
using System;

namespace OMS.Models.Shared.Payment.Save
{
    public class UnlinkedPaymentContract
    {
        public long Id { get; set; }

        public long OwnerId { get; set; }

        public DateTime PaymentDate { get; set; }

        public PaymentCashContract[] InCash { get; set; }

        public PaymentCheckContract[] ByChecks { get; set; }

        public PaymentCreditCardContract[] ByCards { get; set; }

        public long? SalesRepresentativeId { get; set; }

        public long? AccountingChartOfAccountId { get; set; }
    }
}
