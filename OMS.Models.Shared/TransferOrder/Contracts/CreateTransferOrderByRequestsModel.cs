/*
 * Request to build a transfer order from existing request ids, with a flag for merging lines of
 * the same item.
 */
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.TransferOrder.Contracts;

public class CreateTransferOrderByRequestsModel 
{
    public long[] RequestIds { get; set; }

    public bool MergeSameItems { get; set; }
}
