/*
 * Describes pick order items slated for deletion, together with their linked allocations and any
 * error or warning message. Both lists start empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.PickOrder.DeleteItem;

public class DeletePickOrderItemsInfoResult
{
    public IList<DeletePickOrderItemInfoDto> Items { get; set; } = new List<DeletePickOrderItemInfoDto>();
    public IList<DeletePickOrderItemLinkedAllocationDto> LinkedAllocations { get; set; } = new List<DeletePickOrderItemLinkedAllocationDto>();
    public string ErrorMessage { get; set; }
    public string WarningMessage { get; set; }
}
