using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// How the documents of a pick and generate label run are printed. Unset (0) leaves the choice
    /// to the print dialog.
    /// </summary>
    public enum OrderPrintType
    {
        [Description("Label, then Packing Slip")]
        LabelPackingSlip = 1,
    }
}
