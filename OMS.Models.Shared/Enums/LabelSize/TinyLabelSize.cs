/*
 * Tiny label size; its one value is 2.20 inches square.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum TinyLabelSize
{
    [Description("2.20\" x 2.20\"")]
    Size22x22 = 0
}
