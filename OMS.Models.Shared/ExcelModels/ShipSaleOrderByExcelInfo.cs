/*
 * Holds one shipping row: sales order and invoice numbers, item name, the order item's quantity
 * and nullable row number, shipped quantity, a shipped date kept as a string, and row error
 * status.
 */
namespace OMS.Models.Shared.ExcelModels;

public class ShipSaleOrderByExcelInfo
{
    public string SaleOrderNumber { get; set; }
    public string InvoiceNumber { get; set; }
    public string ItemName { get; set; }
    public decimal? SaleOrderItemQty { get; set; }
    public int? SaleOrderItemRowNumber { get; set; }
    public decimal? ShippedQty { get; set; }
    public string ShippedDate { get; set; }
    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
