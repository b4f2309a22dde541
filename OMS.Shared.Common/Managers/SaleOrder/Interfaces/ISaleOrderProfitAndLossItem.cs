/*
 * Figures a sale order line gives for profit and loss totals. Unlike the invoice line, its header,
 * amount and quantity are settable, and it flags assembly children.
 */
namespace OMS.Shared.Common.Managers.SaleOrder.Interfaces;

public interface ISaleOrderProfitAndLossItem
{
    bool IsGroupHeader { get; }
    bool IsHeader { get; set; }
    bool IsAssemblyItemChild { get; }
    decimal? ActualCost { get; }
    decimal ActualTotalCost { get; }
    decimal? TotalAmount { get; set; }
    decimal TotalCostMultipliedByQty { get; }
    decimal EstimatedTotalCost { get; }
    decimal? Qty { get; set; }
}
