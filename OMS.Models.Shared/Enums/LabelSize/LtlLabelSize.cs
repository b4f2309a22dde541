/*
 * LTL label sizes: 0 is four by six inches and 1 is four by eight.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum LtlLabelSize
{
    [Description("4.00\" x 6.00\"")]
    Size40X60 = 0,
    
    [Description("4.00\" x 8.00\"")]
    Size40X80 = 1
}
