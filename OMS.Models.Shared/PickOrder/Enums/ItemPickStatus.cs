using System.ComponentModel;

namespace OMS.Models.Shared.PickOrder.Enums;

/// <summary>
/// Item pick status
/// </summary>
public enum ItemPickStatus
{
    /// <summary>
    /// Need to pick item
    /// </summary>
    [Description("Not Picked")]
    NotReadyToPick = 0,

    /// <summary>
    /// Partially picked
    /// </summary>
    [Description("Partially Picked")]
    PartiallyPicked = 1,

    /// <summary>
    /// Item was picked
    /// </summary>
    [Description("Picked")]
    Picked = 2,

    /// <summary>
    /// Can't find item
    /// </summary>
    [Description("Not Found")]
    NotFound = 3,

    /// <summary>
    /// Get more items then need
    /// </summary>
    [Description("Over Picked")]
    OverPicked = 4,

    /// <summary>
    /// Picked (Not in Full)
    /// </summary>
    [Description("Picked (Not in Full)")]
    PickedNotInFull = 5,

    [Description("Not Started")]
    NotStarted = 6,
    [Description("Open")]
    Open = 7,
    [Description("Paused")]
    Paused = 8,
    [Description("Short")]
    Short = 9,
    [Description("Green")]
    Green = 10,
    [Description("Fully Picked")]
    FullyPicked = 11,
}
