/*
 * One container row with a 1-based Index set by the calculator and an optional quantity. Copy
 * duplicates every field, UniqueIdentifier included, so a copy keeps the row's identity while
 * edits to it leave the original untouched.
 */
using System;

namespace OMS.Shared.Common.Managers.ContainerAllocation.Models;

public class ContainerAllocationItemModel
{
    public Guid UniqueIdentifier
    {
        get;
        set;
    }

    public int Index
    {
        get;
        set;
    }

    public decimal? Qty
    {
        get;
        set;
    }

    public bool IsManuallyEdited
    {
        get;
        set;
    }

    public ContainerAllocationItemModel Copy()
    {
        return new ContainerAllocationItemModel
        {
            UniqueIdentifier = UniqueIdentifier,
            Index = Index,
            Qty = Qty,
            IsManuallyEdited = IsManuallyEdited
        };
    }
}
