namespace OMS.Shared.Common.Managers.Barcode;

/// <summary>
/// The barcode manager the item views receive from the container. Written from its callers: the
/// item barcode editor only receives and holds it. The lookup members other views call (GetAsync,
/// Lookup, ReadFromCamera, LaunchPhotoReader, ReadProductOrReturn, GetItemImageByBarcode) work
/// through the barcode lookup service and its result models, which are not in the repository.
/// </summary>
public class BarcodeManager
{
}
