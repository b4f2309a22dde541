/*
 * Reports a listing's new quantity on a channel, with optional safety stock; every value is
 * nullable.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceListingChangedQtyDto : BaseDto
    {
        public long? ChannelId { get; set; }

        public decimal? NewQty { get; set; }

        public decimal? SafetyStock { get; set; }
    }
}
