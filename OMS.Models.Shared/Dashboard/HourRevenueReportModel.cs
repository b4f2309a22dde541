/*
 * Wraps the per-hour revenue rows with a total for each of their figures plus a TotalSales value,
 * in the same shape as the day report.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard;

public class HourRevenueReportModel
{
    public IList<HourRevenueModel> Hours { get; set; }
    public decimal TotalAmount { get; set; }
    public int TotalCount { get; set; }
    public decimal TotalTaxAmount { get; set; }
    public decimal TotalAmountWithoutTax { get; set; }
    public decimal TotalGiftCardAmount { get; set; }
    public decimal TotalVoucherAmount { get; set; }
    public decimal TotalSales { get; set; }
}
