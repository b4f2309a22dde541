/*
 * Input for building case labels on item receipts: the receipt items, the packing items, a
 * print-cases-in-boxes option and an optional label size.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Packing;

namespace OMS.Models.Shared.Reports.ItemReceipt;

public class BuildItemReceiptCaseLabelsModel
{
    public IList<ItemReceiptItemDto> ItemReceiptItems { get; set; }
    public IList<ItemReceiptPackingItemDto> PackingItems { get; set; }
    public bool PrintCasesInBoxes { get; set; }
    public ItemReceiptCaseLabelSize? LabelSize { get; set; }
}
