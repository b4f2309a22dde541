/*
 * Holds the send-to-pick dialog's outcome: the print types, the creation type, an optional pallet
 * count, a save-to-settings flag and the named pick orders.
 */
using OMS.Domain.Enums.Orders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Domain.Models.ShipOrders
{
	public class SendToPickDialogResultModel
	{
		public IList<OrderPrintDialogTypes> PrintTypes { get; set; }

		public SendToPickOrderCreationType CreationType { get; set; }

		public decimal? PalletsCount { get; set; }

		public bool SaveToSettings { get; set; }

		public IList<NameDto> PickOrders { get; set; }
	}
}
