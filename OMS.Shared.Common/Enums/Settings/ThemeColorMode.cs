/*
 * Colour themes that can be chosen, each with a display label in its Description. None is the zero
 * value, so a theme field that was never set equals None. The members have explicit values, so
 * renumbering one changes what a stored integer maps to.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

public enum ThemeColorMode
{
    [Description("")]
    None = 0,

    [Description("Dark Graphite")]
    DarkGraphite = 1,

    [Description("Classic Blue")]
    ClassicBlue = 2,

    [Description("Magenta")]
    Magenta = 3,

    [Description("Cyan Blue")]
    CyanBlue = 4,

    [Description("Light Purple")]
    LightPurple = 5,

    [Description("Dark Purple")]
    DarkPurple = 6,
    
    [Description("Light Orchid")]
    LightOrchid = 7,
    
    [Description("Dark Orchid")]
    DarkOrchid = 8,
    
    [Description("Mint")]
    Mint = 9,

    [Description("Light Graphite")]
    LightGraphite = 10,

    [Description("Light")]
    Light = 11,
}
