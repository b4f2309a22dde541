using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.InventoryCount;

/// <summary>
/// Whether a count has been worked at all: still in process, counted, or completed.
/// </summary>
public enum InventoryCountBucket
{
    /// <summary>
    /// InProcess is zero, so a count that has never been worked falls into this bucket by default.
    /// </summary>
    [Name("In Process")]
    [Description("In Process")]
    [StatusColor("#757575")]
    InProcess = 0,

    /// <summary>Somebody has named at least one row, or an adjustment exists.</summary>
    [Name("Counted")]
    [Description("Counted")]
    [StatusColor("#2196F3")]
    Counted = 1,

    /// <summary>The order was finished by a finish button.</summary>
    [Name("Completed")]
    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 2,

    [Description("Damaged")]
    Damaged = 3,
    [Description("Inventory Adjust")]
    InventoryAdjust = 4,
}
