/*
 * Totals for the payments summary report: an overall amount, per-method totals (cash, check,
 * credit card, gift card, voucher) and per-card totals (Visa, MasterCard, Amex, Discover). Each
 * total is stored separately, and none is summed in this class.
 */
namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentsSummaryReportTotalsDto
    {
        public decimal TotalPaymentAmount { get; set; }

        public decimal TotalCash { get; set; }

        public decimal TotalCheck { get; set; }

        public decimal TotalCreditCard { get; set; }

        public decimal TotalGiftCards { get; set; }

        public decimal TotalVoucher { get; set; }

        public decimal TotalVisa { get; set; }

        public decimal TotalMasterCard { get; set; }

        public decimal TotalAmex { get; set; }

        public decimal TotalDiscover { get; set; }
    }
}
