using System.ComponentModel;

namespace OMS.Models.Shared.Settings;

/// <summary>
/// Whether the title a barcode lookup finds is offered as the item's name (its vendor item number).
/// </summary>
public enum ItemBcTitleToNameType
{
    [Description("None")]
    None = 0,

    [Description("Vendor Item Number By Barcode")]
    VendorItemNumberByBarcode = 1,
}
