using System;

namespace OMS.Models.Shared.Reports.Transaction
{
    /// <summary>
    /// Summed figures for the sales transactions report, mostly non-nullable decimals plus nullable
    /// daily and tax figures. The getters derive the cash total and the discrepancy from the stored
    /// totals, and the discrepancy is cached after its first read.
    /// </summary>
    public class SalesTransactionsReportTotalsDto
    {
        private decimal? _cashTotal;
        private decimal? _totalDiscrepancy;
        public decimal TotalSales { get; set; }
        public decimal TotalReturn { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalNetSales { get; set; }
        public decimal TotalAppliedOnAccount { get; set; }
        public decimal Payments { get; set; }
        public decimal TotalPayments { get; set; }
        public decimal TotalOpenBalance { get; set; }
        public decimal TotalOpeningBalance { get; set; }
        public decimal TotalCash { get; set; }
        public decimal TotalCheck { get; set; }
        public decimal TotalCreditCard { get; set; }
        public decimal TotalGiftCard { get; set; }
        public decimal TotalRedeemVoucher { get; set; }
        public decimal TotalOnAccount { get; set; }
        public decimal TotalPayouts { get; set; }
        public decimal TotalAccount { get; set; }
        public decimal CashTotal
        {
            // The getter always works this out from TotalCash and TotalPayouts. It subtracts the
            // absolute payouts, so payouts stored as 40 or -40 both turn TotalCash 500 into 460.
            // Unlike the row-level CashTotal, the opening balance is not included here.
            get => TotalCash - Math.Abs(TotalPayouts);
            set => _cashTotal = value;
        }

        public decimal TotalDrawCount { get; set; }
        public decimal TotalDiscrepancy
        {
            get
            {
                // The opening balance is added at this step instead. For example, opening 100 plus
                // cash total 460 minus draw count 550 gives 10. The result is cached, so later
                // changes to these totals are not reflected unless a value is assigned.
                if (!_totalDiscrepancy.HasValue)
                    _totalDiscrepancy = TotalOpeningBalance + CashTotal - TotalDrawCount;
                return _totalDiscrepancy ?? 0;
            }
            set => _totalDiscrepancy = value;
        }

        public decimal TotalTax { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalGiftCardSales { get; set; }
        public decimal TotalVoucherSales { get; set; }
        /// <summary>
        /// The daily and tax figures from here on are nullable, unlike the totals above, so a
        /// missing figure stays null rather than 0.
        /// </summary>
        public decimal? DailyNetSales { get; set; }
        public decimal? DailyOnAccount { get; set; }
        public decimal? DailyGiftCardSales { get; set; }
        public decimal? DailyTotalVoucherSales { get; set; }
        public decimal? DailyTaxes { get; set; }
        public decimal? DailyTotalSale { get; set; }
        public decimal? DailyTotalPayment { get; set; }
        public decimal? DailyTotal { get; set; }
        public decimal? TotalTaxableSales { get; set; }
        public decimal? NonTaxableSales { get; set; }
        public decimal? TaxExemptSale { get; set; }
        public decimal? TotalCogs { get; set; }
        public decimal? TotalAdjustment { get; set; }
    }
}
