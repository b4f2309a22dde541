/*
 * One row of an item's sales by warehouse and period; IsTotal marks a summary row.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemSoldQtyInfoByWarehouseDto
{
    public string Range { get; set; }

    public decimal Sold { get; set; }

    public decimal Return { get; set; }

    public decimal TotalSold { get; set; }

    public decimal AvgPrice { get; set; }

    public decimal TotalSales { get; set; }

    public bool IsTotal { get; set; }
}
