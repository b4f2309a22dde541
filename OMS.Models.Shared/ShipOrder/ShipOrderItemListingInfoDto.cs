/*
 * Carries an item's id, name, description and quantity for short listings.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderItemListingInfoDto
{
    public long Id { get; set; }

    public string? ItemName { get; set; }

    public string? ItemDescription { get; set; }

    public decimal? Qty { get; set; }
}
