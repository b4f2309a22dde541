/*
 * Cash denominations, each with a display label. US notes and coins take implicit values 0 to 11,
 * from Dollar100 down to Pennies. The Bulgarian lev denominations that follow have explicit
 * values.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum CoinType
{
    [Description("100's")] Dollar100,
    [Description("50's")] Dollar50,
    [Description("20's")] Dollar20,
    [Description("10's")] Dollar10,
    [Description("5's")] Dollar5,
    [Description("1's")] Dollar1,
    [Description("Susan-B Doll")] SusanBDoll,
    [Description("Half Dollars")] HalfDollars,
    [Description("Quarters")] Quarters,
    [Description("Dimes")] Dimes,
    [Description("Nickels")] Nickels,
    [Description("Pennies")] Pennies,


    /// <summary>
    /// Explicit values 12 to 17 continue straight on from Pennies (11), so the whole range has no
    /// gaps.
    /// </summary>
    [Description("BGN 0.1")] BGN_0_1 = 12,
    [Description("BGN 0.2")] BGN_0_2 = 13,
    [Description("BGN 0.5")] BGN_0_5 = 14,
    [Description("BGN 1")] BGN_1 = 15,
    [Description("BGN 2")] BGN_2 = 16,
    [Description("BGN 5")] BGN_5 = 17,
}
