/*
 * Case label sizes numbered 0 to 6, each with a Description for display text; the first five are
 * inch dimensions and the last two are named formats.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum CaseLabelSize
{
    [Description("4.00\" x 6.00\"")]
    Size40X60 = 0,
    
    [Description("2.00\" x 1.00\"")]
    Size20X10 = 1,
    
    [Description("3.00\" x 1.00\"")]
    Size30X10 = 2,
    
    [Description("3.00\" x 2.00\"")]
    Size30X20 = 3,
    
    [Description("4.00\" x 3.00\"")]
    Size40X30 = 4,

    [Description("Four Inches Merged")]
    FourInchesMerged = 5,
    [Description("Small")]
    Small = 6,
}
