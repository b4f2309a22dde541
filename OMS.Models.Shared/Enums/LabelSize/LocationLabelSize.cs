/*
 * Location label sizes numbered 0 to 5, all one inch or more high and up to 2.63 inches wide; each
 * Description gives the width-by-height text.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum LocationLabelSize
{
    [Description("1.00\" x 1.00\"")]
    Size10X10 = 0,
    [Description("1.25\" x 1.00\"")]
    Size125X10 = 1,
    [Description("1.50\" x 1.00\"")]
    Size15X10 = 2,
    [Description("1.50\" x 1.50\"")]
    Size15X15 = 3,
    [Description("2.25\" x 1.25\"")]
    Size225X125 = 4,
    [Description("2.63\" x 1.00\"")]
    Size263X10 = 5
}
