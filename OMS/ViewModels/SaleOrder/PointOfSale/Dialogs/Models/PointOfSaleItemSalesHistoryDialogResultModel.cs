/*
 * Holds the invoice id chosen in the item sales history dialog.
 */
namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

public class PointOfSaleItemSalesHistoryDialogResultModel
{
	public long InvoiceId { get; set; }
}
