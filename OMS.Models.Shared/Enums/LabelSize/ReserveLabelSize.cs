/*
 * Reserve label sizes, numbered 0 to 2 implicitly by declaration order, so reordering the members
 * changes their values.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum ReserveLabelSize
{
    [Description("4.00\" x 6.00\"")]
    Size40X60,
    [Description("1.75\" x 1.00\"")]
    Size175X10,
    [Description("1.75\" x 1.50\"")]
    Size175X150
}
