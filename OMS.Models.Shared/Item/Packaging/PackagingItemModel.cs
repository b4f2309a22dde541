namespace OMS.Models.Shared.Item.Packaging;

/// <summary>
/// One package that labels are printed for: the package item and the shipping type it goes out
/// with.
/// </summary>
public class PackagingItemModel
{
    public PackageItemDto Item { get; set; }

    public string ShippingTypeDescription { get; set; }
}
