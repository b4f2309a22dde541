namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// The item a barcode lookup is made for.
/// </summary>
public class ItemParamsModel
{
    public string Barcode { get; set; }

    public string ManufacturingSKU { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
}

/// <summary>
/// A product image found by a barcode lookup: the image bytes or a local file path, and the
/// image type (its file extension).
/// </summary>
public class ItemImageResult
{
    public object Image { get; set; }

    public string ImageType { get; set; }
}

/// <summary>
/// The content types of what the barcode lookup returns.
/// </summary>
public static class BarcodeApiContentType
{
    public const string JSON = "application/json";
}
