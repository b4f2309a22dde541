/*
 * Pallet label size; its one value is four by six inches.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum PalletLabelSize
{
    [Description("4.00\" x 6.00\"")]
    Size40X60 = 0
}
