/*
 * Describes a ship order item for shipping: quantity, weights, dimensions, rate and the ids of its
 * item and ship order.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceShipOrderItemDto : NameDto
{
    public string Description { get; set; }

    public decimal? Qty { get; set; }

    public decimal? TotalWeight { get; set; }

    public decimal? WeightLb { get; set; }

    public decimal? WeightOz { get; set; }

    /// <summary>
    /// Not nullable, unlike the weight and dimension fields, so it defaults to 0.
    /// </summary>
    public decimal Rate { get; set; }

    public long ItemId { get; set; }

    public decimal? Width { get; set; }

    public decimal? Length { get; set; }

    public decimal? Height { get; set; }

    public long ShipOrderId { get; set; }
}
