/*
 * Report-wide decimal totals for inventory valuation: stock, asset, landed cost, retail and net
 * figures, in, out and net movement, driver amounts, closing balance sum, in-transit invoiced
 * relief and in-review values. Every field starts at zero.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryValuationReportTotals
{
    public decimal TotalInStock { get; set; }
    public decimal TotalAssetValue { get; set; }
    public decimal TotalLandedCost { get; set; }
    public decimal TotalTransactionAmountBase { get; set; }
    public decimal TotalRetailValue { get; set; }
    public decimal TotalNetTotal { get; set; }
    /// <summary>
    /// Stored as given; nothing here derives it from TotalNetTotal.
    /// </summary>
    public decimal TotalNetPercent { get; set; }
    public decimal TotalInReviewBillsAmount { get; set; }
    public decimal TotalIn { get; set; }
    public decimal TotalOut { get; set; }
    public decimal TotalNet { get; set; }

    public decimal MiscExpenseToInventoryAsset { get; set; }
    public decimal NonTrackableItemCost { get; set; }
    public decimal VendorCreditExpenseToInventoryAsset { get; set; }
    public decimal InventoryTrackedNet { get; set; }
    public decimal ClosingBalanceSum { get; set; }

    public decimal InTransitInvoicedRelief { get; set; }

    public decimal InReviewOnHandValue { get; set; }
    public decimal InReviewReliefValue { get; set; }
}
