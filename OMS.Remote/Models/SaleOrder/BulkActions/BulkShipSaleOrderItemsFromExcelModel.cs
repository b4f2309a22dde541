using OMS.Models.Shared.ExcelModels;

namespace OMS.Models.Shared.SaleOrder.BulkActions;

/// <summary>
/// Request of "BulkShipFromExcel": the rows read from the sheet and the id of this bulk run,
/// by which its progress is polled.
/// </summary>
public class BulkShipSaleOrderItemsFromExcelModel
{
    public IList<ShipSaleOrderByExcelInfo> Items { get; set; }
    public Guid ActionIdentifier { get; set; }
}
