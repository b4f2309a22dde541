/*
 * Pairs a listing id with its parent listing id; both are nullable.
 */
namespace OMS.ECommerce.Models.ChannelListing
{
    public class EcommerceListingParentDto
    {
        public long? ListingId { get; set; }
        public long? ParentListingId { get; set; }
    }
}
