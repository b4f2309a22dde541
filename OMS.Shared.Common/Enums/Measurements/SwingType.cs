/*
 * Door swing options with explicit values 0 to 14, each with Description text for display; this is
 * not a Flags enum, so each value stands alone and values are not combined.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Measurements;

public enum SwingType
{
    [Description("None")]
    None = 0,
    [Description("Left")]
    Left = 1,
    [Description("Right")]
    Right = 2,
    [Description("Twin")]
    Twin = 3,
    [Description("Left In Swing")]
    LeftInSwing = 4,
    [Description("Right In Swing")]
    RightInSwing = 5,
    [Description("Left Out Swing")]
    LeftOutSwing = 6,
    [Description("Right Out Swing")]
    RightOutSwing = 7,

    /// <summary>
    /// From NonSwing on, values continue 8 to 14 with a second set of swing terms.
    /// </summary>
    [Description("Non Swing")]
    NonSwing = 8,
    [Description("Swing In")]
    SwingIn = 9,
    [Description("Swing Out")]
    SwingOut = 10,
    [Description("Received Swing In")]
    ReceivedSwingIn = 11,
    [Description("Received Swing Out")]
    ReceivedSwingOut = 12,
    [Description("In Swing Door Swing In")]
    InSwingDoorSwingIn = 13,
    [Description("In Swing Door Swing Out")]
    InSwingDoorSwingOut = 14
}
