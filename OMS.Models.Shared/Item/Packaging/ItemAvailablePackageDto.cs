/*
 * Describes a package option for an item over a quantity range from FromQty up to an optional
 * ToQty, with optional weight, fulfillment weight and dimensions.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Packaging;

public class ItemAvailablePackageDto : BaseDto
{
    public long ItemId { get; set; }
    public decimal FromQty { get; set; }
    public decimal? ToQty { get; set; }
    public decimal? Weight { get; set; }
    public decimal? FulfillmentWeight { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Height { get; set; }
}
