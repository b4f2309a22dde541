namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// What a barcode read found: a tracking number or a product barcode (ProductItem holds one of
/// the two).
/// </summary>
public class ProductLookupResult
{
    public object ProductItem { get; set; }
}

/// <summary>
/// A read that turned out to be a tracking number.
/// </summary>
public class TrackingNumberResult
{
    public string TrackingNumber { get; set; }
}

/// <summary>
/// A read that turned out to be a product barcode.
/// </summary>
public class BarcodeResult
{
    public string Barcode { get; set; }
}

/// <summary>
/// A photo the camera took: its file name and extension, its length and content type.
/// </summary>
public class PhotoReaderResult
{
    public string Filename { get; set; }

    public string Extension { get; set; }

    public long? MessageLength { get; set; }

    public string MimeType { get; set; }
}
