/*
 * Extends NameDto with an optional item id, the package's dimensions and weight, their unit names
 * and the stock on hand.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Packaging;

public class PackageItemDto : NameDto
{
    public long? ItemId { get; set; }
    public decimal? Weight { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Height { get; set; }
    public string? WeightUnitOfMeasureName { get; set; }
    public string? SizeUnitOfMeasureName { get; set; }
    public decimal? InStock { get; set; }

    /// <summary>
    /// Each value shows at most five decimals with trailing zeros dropped, and a null prints
    /// nothing: Length 12.50, Width null and Height 3 give "L: 12.5 W:  H: 3".
    /// </summary>
    public string CommonInfo => $"L: {Length:0.#####} W: {Width:0.#####} H: {Height:0.#####}";
}
