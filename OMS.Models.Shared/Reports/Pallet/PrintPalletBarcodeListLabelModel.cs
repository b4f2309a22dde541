/*
 * List form of the pallet barcode label request. It takes several pallet ids with the same
 * optional count and PalletBarcodeLabelSize.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Reports.Pallet;

public class PrintPalletBarcodeListLabelModel
{
    public IList<long> PalletIds { get; set; }

    public int? LabelsCount { get; set; }

    public PalletBarcodeLabelSize? LabelSize { get; set; }
}
