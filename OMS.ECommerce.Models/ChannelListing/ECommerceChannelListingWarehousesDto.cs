/*
 * Links one extra warehouse to a listing. ListingId and WarehouseId are excluded from JSON, so the
 * Warehouse NameDto is what carries the warehouse in serialized output.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Warehouse;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceChannelListingWarehousesDto : BaseDto, IContainsWarehouse
    {
        [JsonIgnore]
        public long ListingId { get; set; }

        [JsonIgnore]
        public long? WarehouseId { get; set; }

        public NameDto Warehouse { get; set; }
    }
}
