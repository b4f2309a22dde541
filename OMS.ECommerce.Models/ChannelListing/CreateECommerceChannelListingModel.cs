/*
 * Input model for creating a channel listing. It carries a name, description, tags, quantity,
 * price, variation flag and initial listing state.
 */
using OMS.Shared.Common.Enums.Ecommerce;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class CreateECommerceChannelListingModel
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nullable, like UnitOfMeasureId, so a listing can be created without an item or unit.
        /// </summary>
        public long? ItemId { get; set; }

        public decimal ListingQty { get; set; }

        public decimal ListingPrice { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public bool IsVariation { get; set; }

        public string Tags { get; set; }

        public ECommerceListingState ListingState { get; set; }
    }
}
