using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

/// <summary>
/// What a barcode of an item is scanned for. Unit is the default, so a barcode without a purpose
/// counts single units.
/// </summary>
public enum ItemBarcodePurposeType
{
    [Description("Unit")]
    Unit = 0,

    [Description("Case")]
    Case = 1,
}
