using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Brand;

public static class NameDescriptionDtoExtensions
{
    /// <summary>
    /// True when the entry's description is the given text, ignoring case and outer spaces
    /// (the barcode lookup matches looked-up brand and category names this way).
    /// </summary>
    public static bool DescriptionEquals(this NameDescriptionDto dto, string description)
    {
        return dto != null && string.Equals(dto.Description?.Trim(), description?.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
