/*
 * Pairs a name from NameDto with a transfer order status value.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.TransferOrder.Edit;

public class TransferOrderStatusDto : NameDto
{
    public TransferOrderStatus Status { get; set; }
}
