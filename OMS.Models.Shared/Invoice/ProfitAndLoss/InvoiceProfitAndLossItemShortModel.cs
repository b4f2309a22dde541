/*
 * Keeps a flat copy of the six values IInvoiceProfitAndLossItem exposes, so they can be passed on
 * without the full line DTO. The copying constructor reads each value once. Derived values such as
 * TotalCostMultipliedByQty are therefore fixed as computed at that moment, and later edits to the
 * source are not reflected. Passing a null item throws on the first member access.
 */
using OMS.Shared.Common.Managers.Invoice.Interfaces;

namespace OMS.Models.Shared.Invoice.ProfitAndLoss;

public class InvoiceProfitAndLossItemShortModel : IInvoiceProfitAndLossItem
{
    /// <summary>
    /// Builds an empty instance whose properties are then set one by one.
    /// </summary>
    public InvoiceProfitAndLossItemShortModel()
    {
    }

    public InvoiceProfitAndLossItemShortModel(IInvoiceProfitAndLossItem item)
    {
        IsGroupHeader = item.IsGroupHeader;
        TotalAmount = item.TotalAmount;
        TotalCostMultipliedByQty = item.TotalCostMultipliedByQty;
        TotalCostWithoutCommissionMultipliedByQty = item.TotalCostWithoutCommissionMultipliedByQty;
        Qty = item.Qty;
        EstimatedTotalCost = item.EstimatedTotalCost;
    }

    public bool IsGroupHeader { get; set; }
    public decimal? TotalAmount { get; set; }
    public decimal TotalCostMultipliedByQty { get; set; }
    public decimal TotalCostWithoutCommissionMultipliedByQty { get; set; }
    public decimal? Qty { get; set; }
    public decimal EstimatedTotalCost { get; set; }
}
