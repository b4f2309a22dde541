/*
 * Pallet barcode label sizes: 0 is 2.20 inches square and 1 is six by four.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum PalletBarcodeLabelSize
{
    [Description("2.20\" x 2.20\"")]
    Size22X22 = 0,
    
    [Description("6.00\" x 4.00\"")]
    Size60X40 = 1,
}
