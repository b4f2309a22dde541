/*
 * Holds the summed figures for the customer and sales-rep item detail report. Every value is a
 * non-nullable decimal, so an unset total reads as 0 rather than null.
 */
namespace OMS.Models.Shared.Reports.SalesByReports
{
    public class CustomerSalesRepItemDetailReportTotalsDto
    {
        public decimal AmountTotals { get; set; }
        public decimal OpenBalance { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalSoldAmount { get; set; }
        public decimal TotalQtySold { get; set; }
        public decimal TotalQtyReturned { get; set; }
        public decimal TotalCOGS { get; set; }
        public decimal TotalAvgCOGS { get; set; }
        public decimal TotalGrossMargin { get; set; }
        /// <summary>
        /// Stored as supplied; no percentage is derived here from TotalGrossMargin and sales, so
        /// the filler must compute it.
        /// </summary>
        public decimal TotalGrossMarginPercent { get; set; }
        public decimal TotalLandedCost { get; set; }
        public decimal TotalCredit { get; set; }
        public decimal TotalPieces { get; set; }
        public decimal TotalCost { get; set; }
        public decimal Cost { get; set; }
    }
}
