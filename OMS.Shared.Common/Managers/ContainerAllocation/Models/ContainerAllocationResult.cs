/*
 * Outcome of the calculator's generate and resize calls. The constructor creates both lists, so a
 * failed result still has an empty, non-null Items. The setters can replace the lists, which is
 * why HasDiscardedManuallyEditedItems guards against null. Only Resize fills
 * DiscardedManuallyEditedItems.
 */
using OMS.Shared.Common.Enums.ContainerAllocation;
using System.Collections.Generic;

namespace OMS.Shared.Common.Managers.ContainerAllocation.Models;

public class ContainerAllocationResult
{
    public ContainerAllocationResult()
    {
        Items = new List<ContainerAllocationItemModel>();
        DiscardedManuallyEditedItems =
            new List<ContainerAllocationItemModel>();
    }

    public bool IsSuccessful =>
        FailureReason ==
        ContainerAllocationFailureReason.None;

    public ContainerAllocationFailureReason FailureReason
    {
        get;
        set;
    }

    public IList<ContainerAllocationItemModel> Items
    {
        get;
        set;
    }

    public IList<ContainerAllocationItemModel> DiscardedManuallyEditedItems
    {
        get;
        set;
    }

    public bool HasDiscardedManuallyEditedItems =>
        DiscardedManuallyEditedItems?.Count > 0;
}
