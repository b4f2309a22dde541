namespace OMS.Shared.Common.Enums;

/// <summary>
/// Identifies the visual role of a row inside a customer balance report. Used by the UI to
/// decide styling (header bar vs. totals line vs. child data) and by export code to mark rows.
/// </summary>
public enum CustomerBalanceRowType
{
    /// <summary>Plain customer row inside an ungrouped report; no aggregate semantics.</summary>
    Standalone = 0,

    /// <summary>Header row representing a Customer Common Group; carries aggregates only.</summary>
    GroupHeader = 1,

    /// <summary>Data row nested under a Customer Common Group header.</summary>
    Child = 2,

    /// <summary>
    /// <c>Para o Group</c> rollup row aggregating customers that are neither the group's Parent
    /// nor members of the group.
    /// </summary>
    ParentOther = 3,

    /// <summary>Canonical <c>Total for {Group Name}</c> footer for a non-parent group.</summary>
    GroupTotal = 4,

    Branch = 5,
    Customer = 6,
    Root = 7,
    SyntheticBranchAggregate = 8,
    SyntheticCustomerAggregate = 9,
}
