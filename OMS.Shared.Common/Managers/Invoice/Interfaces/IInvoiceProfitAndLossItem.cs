/*
 * Read-only figures an invoice line gives for profit and loss totals, with group headers flagged
 * and cost given with and without commission.
 */
namespace OMS.Shared.Common.Managers.Invoice.Interfaces;

public interface IInvoiceProfitAndLossItem
{
    bool IsGroupHeader { get; }
    decimal? TotalAmount { get; }
    decimal TotalCostMultipliedByQty { get; }
    decimal TotalCostWithoutCommissionMultipliedByQty { get; }
    decimal? Qty { get; }
    decimal EstimatedTotalCost { get; }
}
