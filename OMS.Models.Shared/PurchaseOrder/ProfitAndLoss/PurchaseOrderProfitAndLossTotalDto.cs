/*
 * Grand totals of a purchase order's profit and loss: COGS, landed, overall and sale totals, the
 * gross margin amount and percent, and the cost total for items on sale orders.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;

public class PurchaseOrderProfitAndLossTotalDto
{
    public decimal TotalCogs { get; set; }

    public decimal TotalLandedCost { get; set; }

    public decimal TotalCost { get; set; }

    public decimal TotalSalePrice { get; set; }

    public decimal TotalGrossMargin { get; set; }

    public decimal GrossMarginPercent { get; set; }

    public decimal TotalCostForItemsOnSo { get; set; }
}
