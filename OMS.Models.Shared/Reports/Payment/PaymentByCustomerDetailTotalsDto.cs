/*
 * Totals for the payment by customer detail report, split into payments, refunds and tax. Each is
 * a separate non-nullable decimal, and none is derived from another in this class.
 */
namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentByCustomerDetailTotalsDto
    {
        public decimal TotalPaymentAmount { get; set; }

        public decimal TotalPaymentsAppliedAmount { get; set; }

        public decimal TotalPaymentsAppliedOnAccount { get; set; }

        public decimal TotalRefundsAmount { get; set; }

        public decimal TotalRefundsAppliedToCredit { get; set; }

        public decimal TotalRefundsAppliedToAccount { get; set; }

        public decimal TotalPaymentWithRefunds { get; set; }

        public decimal TotalTaxAmount { get; set; }

        public decimal TotalPaymentBeforeTax { get; set; }
    }
}
