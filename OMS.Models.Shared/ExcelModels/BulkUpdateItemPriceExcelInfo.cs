/*
 * Holds one row of a bulk price update: item name and description, optional prices for levels A, B
 * and C, and a warehouse.
 */
namespace OMS.Models.Shared.ExcelModels;

public class BulkUpdateItemPriceExcelInfo
{
    public string ItemName { get; set; }

    public string Description { get; set; }

    public decimal? PriceLevelA { get; set; }

    public decimal? PriceLevelB { get; set; }

    public decimal? PriceLevelC { get; set; }

    public string Warehouse { get; set; }
}
