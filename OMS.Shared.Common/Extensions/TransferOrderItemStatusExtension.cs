/*
 * Treats a transfer order item as not processed when its status is None, ReadyToProcess or
 * CheckStock.
 */
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Shared.Common.Extensions
{
	public static class TransferOrderItemStatusExtension
	{
		public static bool IsNotProcessed(this TransferOrderItemStatus status)
		{
			return status == TransferOrderItemStatus.None || status == TransferOrderItemStatus.ReadyToProcess || status == TransferOrderItemStatus.CheckStock;
		}
	}
}
