/*
 * One day's transaction row for a warehouse and customer, with sales, return, discount, tax and
 * payment-method amounts, COGS, adjustments, landed cost and sync state. Several cost fields come
 * as Original and current pairs, and the three NeedResync properties compare a pair on every read
 * to tell whether the row should be synced again. The caller has to fill both values of a pair for
 * its check to report a change.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.Reports.Transaction;

public class DailyTransactionListItemDto : NumberDto
{
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    /// <summary>
    /// Channel ids and names are kept as plain strings; nothing in this class splits them.
    /// </summary>
    public string ChannelIds { get; set; }
    public string ChannelNames { get; set; }

    [SkipUtcConversion]
    public DateTime? OrderDate { get; set; }
    public decimal? TotalSales { get; set; }
    public decimal? ReturnAmount { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? DailyNetSales { get; set; }
    public decimal? TaxAmount { get; set; }
    public decimal? Cash { get; set; }
    public decimal? Check { get; set; }
    public decimal? CheckAmount { get; set; }
    public decimal? CreditCardAmount { get; set; }
    public decimal? GiftCardAmount { get; set; }
    public decimal? RedeemVoucherAmount { get; set; }
    public decimal? TotalTaxableSales { get; set; }
    public decimal? NonTaxableSales { get; set; }
    public decimal? TaxExemptSale { get; set; }
    public decimal? TotalGiftCards { get; set; }
    public decimal? TotalVoucherSales { get; set; }
    public decimal? Amount { get; set; }
    public decimal? DailyOnAccount { get; set; }
    public decimal? AppliedOnAccount { get; set; }
    public decimal? DailyTotalSale { get; set; }
    public decimal? DailyTotalPayment { get; set; }
    public decimal? DailyTotal { get; set; }
    public decimal? DailyTaxes { get; set; }
    public decimal? OriginalTotalCogs { get; set; }
    public decimal? TotalCogs { get; set; }
    public decimal? OriginalAdjustments { get; set; }
    public decimal? Adjustments { get; set; }
    public decimal? OriginalLandedCost { get; set; }
    public decimal? Total { get; set; }

    public bool EditedFromEditForm { get; set; }

    public DailyTransactionsSyncType SyncType { get; set; }
    public bool IsSynced { get; set; }

    /// <summary>
    /// True only when OriginalAdjustments and Adjustments are both set and differ, e.g. 10 and 12
    /// gives true; if either is null the result is false.
    /// </summary>
    public bool NeedResyncByAdjustment
    {
        get
        {
            if (OriginalAdjustments != null && Adjustments != null)
            {
                return OriginalAdjustments != Adjustments;
            }

            return false;
        }
    }

    /// <summary>
    /// Returns false when OriginalLandedCost is null; otherwise compares it with the non-nullable
    /// TotalLandedCost, so an original of 5 against the default 0 gives true.
    /// </summary>
    public bool NeedResyncByLandedCost
    {
        get
        {
            if (OriginalLandedCost != null && OriginalLandedCost != null)
            {
                return OriginalLandedCost != TotalLandedCost;
            }

            return false;
        }
    }

    /// <summary>
    /// Same rule as the adjustment check, applied to OriginalTotalCogs and TotalCogs: both must be
    /// set and differ, e.g. 40 and 40 gives false.
    /// </summary>
    public bool NeedResyncByTotalCogs
    {
        get
        {
            if (OriginalTotalCogs != null && TotalCogs != null)
            {
                return OriginalTotalCogs != TotalCogs;
            }

            return false;
        }
    }

    public decimal TotalLandedCost { get; set; }
}
