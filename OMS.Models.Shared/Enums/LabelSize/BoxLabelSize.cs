/*
 * Box label sizes, with one value whose Description gives the printed dimensions.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum BoxLabelSize
{
    [Description("6.00\" x 4.00\"")]
    Size60X40 = 0
}
