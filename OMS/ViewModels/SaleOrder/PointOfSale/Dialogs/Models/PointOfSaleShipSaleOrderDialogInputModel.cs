/*
 * Passes a sale order id and an email template action to the ship dialog.
 */
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

public class PointOfSaleShipSaleOrderDialogInputModel
{
	public long SaleOrderId { get; set; }

	public EmailTemplateActionType EmailTemplateActionType { get; set; }

}
