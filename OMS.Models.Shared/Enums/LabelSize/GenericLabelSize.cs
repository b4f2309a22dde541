/*
 * Generic label sizes numbered 0 to 6; most Descriptions give inch dimensions, General and LP3
 * carry names instead, and the 3 x 2 size is value 6.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum GenericLabelSize
{
    [Description("4.00\" x 6.00\"")]
    Size40X60 = 0,

    [Description("1.75\" x 1.00\"")]
    Size175X10 = 1,

    [Description("1.75\" x 1.50\"")]
    Size175X150 = 2,

    [Description("4.00\" x 3.00\"")]
    Size40X30 = 3,

    [Description("General")]
    General = 4,
    [Description("LP 3")]
    LP3 = 5,
    [Description("3.00\" x 2.00\"")]
    GenericLabelSize30x20 = 6,
}
