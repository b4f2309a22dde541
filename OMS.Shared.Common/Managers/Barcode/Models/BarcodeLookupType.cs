namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// What the barcode lookup dialog looks up; the item barcode editor passes Item.
/// </summary>
public enum BarcodeLookupType
{
    Item = 0,
}
