/*
 * Item discount label sizes numbered 0 to 4; values 0 and 1 share the 0.75 x 2.50 dimensions and
 * differ only by the right orientation named in 1's Description.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum ItemDiscountLabelSize
{
    [Description("0.75\" x 2.50\"")]
    Size075x25 = 0,
    
    [Description("0.75\" x 2.50\" Right Orientation")]
    Size075x25Right = 1,

    [Description("0.75\" x 2.25\"")]
    Size075x225 = 2,
    
    [Description("1.25\" x 2.25\"")]
    Size125x225 = 3,

    [Description("3.00\" x1.50\"")]
    Size300x150 = 4
}
