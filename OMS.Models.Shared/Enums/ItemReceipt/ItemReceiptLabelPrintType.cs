/*
 * Label kinds for item receipt printing, None through ShipOrderCaseLabel (0 to 5).
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ItemReceipt;

public enum ItemReceiptLabelPrintType
{
    [Description("")] None,
    [Description("Case Label")] CaseLabel,
    [Description("Generic Label")] GenericLabel,
    [Description("Receipt Label")] ReceiptLabel,
    [Description("Carton Label")] CartonLabel,
    /// <summary>
    /// Labelled "SHO Case Label", which differs from the member name.
    /// </summary>
    [Description("SHO Case Label")] ShipOrderCaseLabel,
}
