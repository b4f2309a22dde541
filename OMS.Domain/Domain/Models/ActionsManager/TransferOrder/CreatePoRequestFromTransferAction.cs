using System.Collections.Generic;

namespace OMS.Domain.Models.ActionsManager.TransferOrder;

/// <summary>
/// Action of creating purchase order requests from transfer requests: the requests created and
/// the transfer requests they came from.
/// </summary>
public class CreatePoRequestFromTransferAction
{
	public const string ActionName = nameof(CreatePoRequestFromTransferAction);

	public IList<long> PurchaseOrderRequestIds { get; set; }

	public IList<long> TransferOrderIds { get; set; }
}
