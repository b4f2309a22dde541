using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Item;

/// <summary>
/// Label print choices for items, each with a display label. Values 0 to 5 are implicit.
/// </summary>
public enum PrintItemLabelType
{
    [Description("Print Barcode Label")] PrintBarcodeLabel,
    [Description("Print Barcode Label with Amount")] PrintBarcodeLabelWithAmount,
    [Description("Print Item Discount Label")] PrintItemDiscountLabel,
    [Description("Print Case Label")] PrintCaseLabel,
    [Description("Print Marker Label With Price")] PrintMarkerLabelWithPrice,
    [Description("Print Marker Label Without Price")] PrintMarkerLabelWithoutPrice,
    /// <summary>
    /// Explicitly 7, so the sequence skips 6 after PrintMarkerLabelWithoutPrice (5).
    /// </summary>
    [Description("Item Barcode Big Left Indent")] ItemBarcodeBigLeftIndent = 7,
}
