namespace OMS.Shared.Common.Managers.Barcode;

/// <summary>
/// The barcode manager the item views receive from the container. The
/// item barcode editor only receives and holds it. The lookup members other views call (GetAsync,
/// Lookup, ReadFromCamera, LaunchPhotoReader, ReadProductOrReturn, GetItemImageByBarcode) work
/// through the barcode lookup service and its result models, which are not in the repository.
/// </summary>
public class BarcodeManager
{
    /// <summary>
    /// The product image the outside barcode lookup finds for the item. The lookup service is
    /// outside the repository and finds no product (see the CoreScanner stand-in), so no image is
    /// found and the result is null.
    /// </summary>
    public System.Threading.Tasks.Task<Models.ItemImageResult> GetItemImageByBarcode(Models.ItemParamsModel item)
    {
        return System.Threading.Tasks.Task.FromResult<Models.ItemImageResult>(null);
    }

    /// <summary>
    /// Takes a photo with the scanner module's camera into the stream and describes it. The
    /// scanner module is outside the repository (the CoreScanner stand-in opens no camera), so no
    /// photo is taken and the result is null.
    /// </summary>
    public System.Threading.Tasks.Task<Models.PhotoReaderResult> LaunchPhotoReader(System.IO.Stream target)
    {
        return System.Threading.Tasks.Task.FromResult<Models.PhotoReaderResult>(null);
    }

    /// <summary>
    /// Reads a barcode (or takes the value given) and looks its product up. The lookup service is
    /// outside the repository and finds no product (see the CoreScanner stand-in), so the result is
    /// null.
    /// </summary>
    public System.Threading.Tasks.Task<Models.ProductLookupResult> ReadProductOrReturn(string value)
    {
        return System.Threading.Tasks.Task.FromResult<Models.ProductLookupResult>(null);
    }

    /// <summary>
    /// Takes a snapshot of a barcode with the scanner module's camera. The scanner module is
    /// outside the repository (the CoreScanner stand-in opens no camera), so no snapshot is taken
    /// and the result is null.
    /// </summary>
    public System.Threading.Tasks.Task<System.IO.MemoryStream> ReadFromCamera()
    {
        return System.Threading.Tasks.Task.FromResult<System.IO.MemoryStream>(null);
    }

    /// <summary>
    /// Reads the barcode in the stored snapshot and looks it up (a product: ProductItemResult).
    /// The lookup service is outside the repository and finds no product (see the CoreScanner
    /// stand-in), so the result is null.
    /// </summary>
    public System.Threading.Tasks.Task<object> Lookup(Models.BarcodeLookupModel model)
    {
        return System.Threading.Tasks.Task.FromResult<object>(null);
    }

    /// <summary>
    /// Looks the barcode up (with externalLookup, also in the outside lookup service). The lookup
    /// service is outside the repository and finds no product (see the CoreScanner stand-in), so
    /// the result holds only the barcode searched for, with no title, description or images.
    /// </summary>
    public System.Threading.Tasks.Task<Models.ProductItemDetail> GetAsync(string barcode, bool externalLookup)
    {
        return System.Threading.Tasks.Task.FromResult(new Models.ProductItemDetail { Barcode = barcode });
    }
}
