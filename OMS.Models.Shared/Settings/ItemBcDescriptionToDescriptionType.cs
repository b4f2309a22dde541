using System.ComponentModel;

namespace OMS.Models.Shared.Settings;

/// <summary>
/// Whether the description a barcode lookup finds is offered as the item's description.
/// </summary>
public enum ItemBcDescriptionToDescriptionType
{
    [Description("None")]
    None = 0,

    [Description("Item Description By Barcode")]
    ItemDescriptionByBarcode = 1,
}
