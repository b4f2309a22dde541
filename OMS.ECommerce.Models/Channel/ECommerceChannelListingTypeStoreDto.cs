/*
 * Pairs a listing type with the full warehouse record it is stored in.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Warehouse;

namespace OMS.ECommerce.Models.Channel;

public class ECommerceChannelListingTypeStoreDto
{
    public ECommerceListingType ListingType { get; set; }

    public WarehouseDto Warehouse { get; set; }
}
