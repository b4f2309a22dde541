/*
 * A row of the daily transaction report for one warehouse on one date. It holds sales, returns,
 * net sales, taxes and the split by payment method. NetSales and Total are stored as given, and
 * nothing here computes them from the other fields.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.DailyTransactionReport;

public class DailyTransactionReportListItemDto : BaseDto
{
    public long WarehouseId { get; set; }
    public string Warehouse { get; set; }
    public DateTime Date { get; set; }
    public decimal Sales { get; set; }
    public decimal Returns { get; set; }
    public decimal NetSales { get; set; }
    public decimal Taxes { get; set; }
    public decimal Cash { get; set; }
    public decimal Check { get; set; }
    public decimal CreditCard { get; set; }
    public decimal GiftCard { get; set; }
    /// <summary>
    /// These amounts are nullable so that a missing value differs from zero; the non-nullable
    /// amounts above default to 0.
    /// </summary>
    public decimal? TaxableSales { get; set; }
    public decimal? NonTaxableSales { get; set; }
    public decimal? TaxExemptSale { get; set; }
    public decimal? GiftCardSales { get; set; }
    public decimal? OnAccount { get; set; }
    public decimal? TotalSale { get; set; }
    public decimal? TotalPayment { get; set; }
    public decimal? Total { get; set; }
}
