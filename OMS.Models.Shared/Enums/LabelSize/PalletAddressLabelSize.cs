/*
 * Pallet address label sizes; values 0 and 1 use inch dimensions, 2 is given in millimetres and 3
 * is a named double format.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum PalletAddressLabelSize
{
    [Description("6.00\" x 4.00\"")]
    Size60X40 = 0,
    
    [Description("4.00\" x 3.00\"")]
    Size40X30 = 1,

    [Description("100 x 149 mm")]
    MM_100x149 = 2,

    [Description("Large double")]
    LargeDouble = 3,
}
