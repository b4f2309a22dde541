/*
 * Request to print barcode labels for one pallet. The count and size are optional and stay null
 * when omitted.
 */
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Reports.Pallet;

public class PrintPalletBarcodeLabelModel
{
    public long PalletId { get; set; }

    public int? LabelsCount { get; set; }

    public PalletBarcodeLabelSize? LabelSize { get; set; }
}
