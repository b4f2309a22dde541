/*
 * Holds report-wide totals for the customer sales rep summary: quantities sold and returned,
 * sales, credits, open balance, discount, taxes, taxable, non-taxable and exempt sales, gift
 * cards, COGS, gross margin with its percentage, and costs.
 */
namespace OMS.Models.Shared.Reports.SalesByReports;
public class CustomerSalesRepSummaryReportTotalsDto
{
    public decimal TotalQtySold { get; set; }

    public decimal TotalQtyReturned { get; set; }

    public decimal TotalSales { get; set; }

    public decimal TotalCredits { get; set; }

    public decimal OpenBalance { get; set; }

    public decimal TotalDiscount { get; set; }

    public decimal Total { get; set; }

    public decimal TotalTaxes { get; set; }

    public decimal TotalTaxableSales { get; set; }

    public decimal NonTaxableSales { get; set; }

    public decimal TaxExemptSale { get; set; }

    public decimal TotalGiftCards { get; set; }

    public decimal TotalCOGS { get; set; }

    public decimal TotalGrossMargin { get; set; }

    public decimal TotalGrossMarginPercent { get; set; }

    public decimal TotalLandedCost { get; set; }

    public decimal TotalCost { get; set; }
        
    /// <summary>
    /// Unlike the decimal sums above, OrderQty is an integer count.
    /// </summary>
    public int OrderQty { get; set; }
}
