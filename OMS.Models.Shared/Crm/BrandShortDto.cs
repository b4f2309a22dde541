using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.Models.Shared.Crm;

/// <summary>
/// Id and name of a brand, as carried on the brand info of an order.
/// </summary>
public class BrandShortDto : NameDto
{
    /// <summary>
    /// Keeps the id and name of the full brand record.
    /// </summary>
    public static explicit operator BrandShortDto(BrandDto brand)
    {
        return brand == null ? null : new BrandShortDto { Id = brand.Id, Name = brand.Name };
    }
}
