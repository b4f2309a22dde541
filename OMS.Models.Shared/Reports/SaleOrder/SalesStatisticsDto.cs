namespace OMS.Models.Shared.Reports.SaleOrder;

/// <summary>
/// One sales history point per item, date and warehouse.
/// </summary>
public class SalesStatisticsDto
{
    public long ItemId { get; set; }             // filter for the specific item
    public string Name { get; set; }
    public DateTime Date { get; set; }           // sale date
    public decimal Qty { get; set; }             // quantity sold
    public decimal Amount { get; set; }          // total sale amount
    public long WarehouseId { get; set; }        // warehouse where the sale was made
}
