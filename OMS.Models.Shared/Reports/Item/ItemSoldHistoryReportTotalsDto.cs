/*
 * Totals for the item sold history report. All fields are non-nullable decimals that read 0 when
 * never set.
 */
namespace OMS.Models.Shared.Reports.Item
{
    public class ItemSoldHistoryReportTotalsDto
    {
        public decimal TotalSales { get; set; }

        public decimal TotalDiscount { get; set; }

        public decimal TotalAmount { get; set; }

        /// <summary>
        /// TotalQty, TotalReturnQty and TotalSoldQty are stored separately. No arithmetic between
        /// them happens in this class.
        /// </summary>
        public decimal TotalQty { get; set; }

        public decimal TotalReturnQty { get; set; }

        public decimal TotalSoldQty { get; set; }
        
        public decimal TotalCost { get; set; }

        public decimal TotalLandedCost { get; set; }
        
        public decimal TotalCOGS { get; set; }

        public decimal TotalGrossMargin { get; set; }

        public decimal TotalGrossMarginPercent { get; set; }
    }
}
