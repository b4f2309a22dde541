/*
 * Gathers an item's purchase, stock and sales totals, with its invoice and bill lines. Every value
 * is assigned from outside, and nothing here derives one figure from another.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item;

public class ItemOverviewDto : NameDto
{
    public decimal CashInvested { get; set; }

    public decimal ItemCost { get; set; }

    public decimal QtyPurchased { get; set; }

    public decimal TotalCost { get; set; }

    public decimal CostOfGoods { get; set; }

    public decimal QtyInStock { get; set; }

    public decimal ProfitToDate { get; set; }

    public decimal SoldFor { get; set; }

    public decimal QtySold { get; set; }

    public decimal TotalSold { get; set; }

    public decimal ProfitMargin { get; set; }

    public decimal TotalRemainingItem { get; set; }

    public decimal ProjectedGrossProfit { get; set; }

    public string UnitOfMeasureName { get; set; }

    public IEnumerable<ItemInvoiceDto> InvoiceItems { get; set; }

    public IEnumerable<ItemBillDto> BillItems { get; set; }
}
