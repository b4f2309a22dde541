/*
 * Pairs a listing type with a warehouse given only by its id, for saving.
 */
using OMS.ECommerce.Models.Enums;

namespace OMS.ECommerce.Models.Channel;

public class ECommerceChannelListingTypeStoreSaveModel
{
    public ECommerceListingType ListingType { get; set; }

    public long WarehouseId { get; set; }
}
