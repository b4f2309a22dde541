/*
 * Totals for the sales by item summary report. Every field is a non-nullable decimal that reads 0
 * when never set.
 */
namespace OMS.Models.Shared.Reports.Item;

public class SalesByItemSummaryReportTotals
{
    public decimal TotalAmount { get; set; }

    public decimal TotalDiscount { get; set; }
        
    public decimal TotalSales { get; set; }

    public decimal TotalCredit { get; set; }

    public decimal TotalLandedCost { get; set; }
        
    public decimal TotalCost { get; set; }

    /// <summary>
    /// LandedCost sits beside TotalLandedCost, and TotalAvgCogs beside TotalCOGS, as separate
    /// values. None of them is computed here.
    /// </summary>
    public decimal LandedCost { get; set; }

    public decimal TotalAvgCogs { get; set; }

    public decimal TotalCOGS { get; set; }

    public decimal TotalGrossMargin { get; set; }

    public decimal TotalGrossMarginPercent { get; set; }

    public decimal TotalQtySold { get; set; }

    public decimal TotalQtyReturned { get; set; }
    
    public decimal TotalPieces { get; set; }
}
