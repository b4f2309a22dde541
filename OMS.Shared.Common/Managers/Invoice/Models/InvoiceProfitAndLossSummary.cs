/*
 * Holds invoice profit and loss totals for actual and estimated cost; TotalCost, TotalNetValue and
 * TotalNetPercent always return the actual figures, whatever Status holds.
 */
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Shared.Common.Managers.Invoice.Models;

public class InvoiceProfitAndLossSummary
{
    public long? InvoiceId { get; set; }

    public long? InvoiceItemId { get; set; }

    public InvoiceType Status { get; set; }

    public decimal TotalSalePrice { get; set; }

    public decimal ActualTotalCost { get; set; }

    public decimal ActualTotalNetValue { get; set; }

    public decimal ActualTotalNetPercent { get; set; }

    public decimal EstimatedTotalCost { get; set; }

    public decimal EstimatedTotalNetValue { get; set; }

    public decimal EstimatedTotalNetPercent { get; set; }

    public bool HasInventoryAdjustments { get; set; }

    /// <summary>
    /// Estimated figures are reported only through their own properties.
    /// </summary>
    public decimal TotalCost => ActualTotalCost;

    public decimal TotalNetValue => ActualTotalNetValue;

    public decimal TotalNetPercent => ActualTotalNetPercent;
}
