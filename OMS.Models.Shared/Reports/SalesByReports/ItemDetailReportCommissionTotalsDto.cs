/*
 * Holds two commission sums for the item detail report.
 */
namespace OMS.Models.Shared.Reports.SalesByReports;

public class ItemDetailReportCommissionTotalsDto
{
    public decimal TotalCommission { get; set; }

    public decimal TotalSalesCommission { get; set; }
}
