namespace OMS.Shared.Common.Managers.Barcode.Models;

/// <summary>
/// What a barcode lookup finds for a barcode: the product's title and description and its images,
/// each an image address and its caption.
/// </summary>
public class ProductItemDetail
{
    public string Barcode { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public IList<string[]> Image { get; set; }
}
