/*
 * Adds to the print dialog's data the creation type and the print types the send-to-pick dialog
 * starts with.
 */
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Domain.Models.ShipOrders
{
	public class SendToPickDialogModel : OrderPrintDialogModel
	{
		public SendToPickOrderCreationType DefaultCreationType { get; set; }

		public IList<OrderPrintDialogTypes> DefaultPrintTypes { get; set; }
	}
}
