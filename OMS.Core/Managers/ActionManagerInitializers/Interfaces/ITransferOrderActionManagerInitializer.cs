/*
 * Specializes the generic initializer for transfer orders, using TransferOrderStatus for both
 * order and item status, and adds an order request builder.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.TransferOrder;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

public interface ITransferOrderActionManagerInitializer : IActionManagerInitializer<TransferOrderStatus, TransferOrderStatus>
{
	List<KeyValuePair<int, string>> InitializeOrderRequests(bool canUnreserveSaleOrderItems, IList<TransferConnectedObjectInfo> connectedObjectInfo);
}
