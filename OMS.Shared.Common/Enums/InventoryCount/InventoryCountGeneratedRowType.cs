using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.InventoryCount;

/// <summary>
/// What KIND of line a generated count row is: an ordinary row at a known
/// location, or a task to find the item.
/// </summary>
public enum InventoryCountGeneratedRowType
{
    /// <summary>
    /// The values are stored as integers on detail rows, so existing numbers must not be
    /// renumbered.
    /// </summary>
    [Name("Count")]
    [Description("An ordinary count row at a known location.")]
    Normal = 0,

    /// <summary>
    /// This and UnknownLocationFindItem share the display name, so only the value tells a
    /// zero-stock search from an unknown-shelf search.
    /// </summary>
    [Name("Find Item")]
    [Description("A search task: find the item, then record where it was or mark it Not Found.")]
    ZeroStockFindItem = 1,

    /// <summary>
    /// A short-shipped recount whose pick named no shelf, so there is no
    /// location to count at. The counter searches for the item and records
    /// where it was found.
    /// </summary>
    [Name("Find Item")]
    [Description("A search task from a short pick that named no shelf: find the item, then record where it was.")]
    UnknownLocationFindItem = 2
}
