/*
 * Totals across a pick order's ship orders: quantity, picked quantity, pallets, weight and printed
 * pallets.
 */
namespace OMS.Models.Shared.PickOrder;

public class PickOrderShoSummaryDto
{
    public decimal ShoSummaryTotalQty { get; set; }

    public decimal ShoSummaryPickedQty { get; set; }

    public decimal ShoSummaryTotalPallets { get; set; }

    public decimal ShoSummaryTotalWeight { get; set; }

    public decimal ShoSummaryPrintedPalletsCount { get; set; }
}
