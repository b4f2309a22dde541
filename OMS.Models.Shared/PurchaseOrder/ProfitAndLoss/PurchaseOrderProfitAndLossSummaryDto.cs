/*
 * Per-customer profit and loss summary for a purchase order: the inherited number, the customer,
 * COGS, landed and total cost, the total sale price, and the gross margin as an amount and a
 * percent.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;

public class PurchaseOrderProfitAndLossSummaryDto : NumberDto
{
    public long CustomerId { get; set; }

    public string CustomerName { get; set; }

    public decimal Cogs { get; set; }

    public decimal LandedCost { get; set; }

    public decimal TotalCost { get; set; }

    public decimal TotalSalePrice { get; set; }

    public decimal GrossMargin { get; set; }

    public decimal GrossMarginPercent { get; set; }
}
