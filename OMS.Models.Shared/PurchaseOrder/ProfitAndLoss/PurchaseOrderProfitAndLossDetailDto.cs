/*
 * One sale line in a purchase order's profit and loss view. It inherits a number and names the
 * customer and item. It holds the quantity, the item, COGS and landed costs, their totals, the
 * sale price and total, and the gross margin as an amount and a percent. Every value is a stored
 * number; nothing is calculated here.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;

public class PurchaseOrderProfitAndLossDetailDto : NumberDto
{
    public long CustomerId { get; set; }

    public string CustomerName { get; set; }

    public long ItemId { get; set; }

    public string ItemName { get; set; }

    public string? ItemDescription { get; set; }

    public decimal Qty { get; set; }

    public decimal ItemCost { get; set; }

    public decimal Cogs { get; set; }

    public decimal LandedCost { get; set; }

    public decimal TotalLandedCost { get; set; }

    public decimal TotalCost { get; set; }

    public decimal SalePrice { get; set; }

    public decimal TotalSalePrice { get; set; }

    public decimal GrossMargin { get; set; }

    public decimal GrossMarginPercent { get; set; }
}
