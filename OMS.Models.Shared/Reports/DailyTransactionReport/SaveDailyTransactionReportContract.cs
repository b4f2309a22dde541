/*
 * Payload for saving one day's transaction totals for a warehouse or customer. It uses the amounts
 * of the list row, plus cost, adjustment, discount and voucher figures, a sync type and a flag set
 * when the edit form is the source.
 */
using System;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.Reports.DailyTransactionReport;

public class SaveDailyTransactionReportContract
{
    public long? WarehouseId { get; set; }
    public long? CustomerId { get; set; }
    /// <summary>
    /// Date carries SkipUtcConversion, which the Date fields on the other daily report models lack.
    /// </summary>
    [SkipUtcConversion]
    public DateTime Date { get; set; }
    public DailyTransactionsSyncType SyncType { get; set; }
    public decimal Sales { get; set; }
    public decimal Returns { get; set; }
    public decimal NetSales { get; set; }
    public decimal Taxes { get; set; }
    public decimal Cash { get; set; }
    public decimal Check { get; set; }
    public decimal CreditCard { get; set; }
    public decimal GiftCard { get; set; }
    public decimal? TaxableSales { get; set; }
    public decimal? NonTaxableSales { get; set; }
    public decimal? TaxExemptSale { get; set; }
    public decimal? GiftCardSales { get; set; }
    public decimal? OnAccount { get; set; }
    /// <summary>
    /// AppliedOnAccount, TotalCogs, Adjustments, LandedCost, Discount, Voucher and VoucherSales
    /// have no matching fields on DailyTransactionReportListItemDto.
    /// </summary>
    public decimal? AppliedOnAccount { get; set; }
    public decimal? TotalCogs { get; set; }
    public decimal? Adjustments { get; set; }
    public decimal? LandedCost { get; set; }
    public decimal? TotalSale { get; set; }
    public decimal? TotalPayment { get; set; }
    public decimal? Total { get; set; }
    public decimal? Discount { get; set; }
    public decimal? Voucher { get; set; }
    public decimal? VoucherSales { get; set; }
    public bool EditedFromEditForm { get; set; }
}
