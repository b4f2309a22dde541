using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// A metal certificate on file that an item's line can be allocated to.
/// </summary>
public class MetalCertificateItemDto : IdModel
{
    public string Name { get; set; }

    public string Number { get; set; }

    public string ImageUrl { get; set; }

    /// <summary>
    /// The certificate as the allocation widget lists it.
    /// </summary>
    public ShortMetalCertificateModel ToShortMetalCertificateModel()
    {
        return new ShortMetalCertificateModel
        {
            Id = Id,
            Name = string.IsNullOrEmpty(Number) ? Name : $"{Number} {Name}".Trim(),
            ImageUrl = ImageUrl
        };
    }
}

/// <summary>
/// A metal certificate as a list shows it: its name and picture.
/// </summary>
public class ShortMetalCertificateModel : IdModel
{
    public string Name { get; set; }

    public string ImageUrl { get; set; }
}
