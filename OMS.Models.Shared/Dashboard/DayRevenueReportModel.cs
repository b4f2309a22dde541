/*
 * Wraps the per-day revenue rows with a total for each of their figures plus a TotalSales value;
 * the class computes none of them itself.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard;

public class DayRevenueReportModel
{
    public IList<DayRevenueModel> Days { get; set; }
    public int TotalCount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal TotalTaxAmount { get; set; }
    public decimal TotalAmountWithoutTax { get; set; }
    public decimal TotalGiftCardAmount { get; set; }
    public decimal TotalVoucherAmount { get; set; }
    public decimal TotalSales { get; set; }
}
