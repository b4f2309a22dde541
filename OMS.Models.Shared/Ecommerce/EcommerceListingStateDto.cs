/*
 * A listing state snapshot pairing an optional listing id and item id with the state enum and SKU.
 */
using OMS.Shared.Common.Enums.Ecommerce;

namespace OMS.Models.Shared.Ecommerce
{
    public class EcommerceListingStateDto
    {
        public long? Id { get; set; }
        public long? ItemId { get; set; }
        public ECommerceListingState ListingState { get; set; }
        public string SKU { get; set; }
    }
}
