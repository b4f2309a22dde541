/*
 * Holds a single total count of listing mapping exceptions.
 */
namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceListingMappingExceptionCounterDto
    {
        public int AllCount { get; set; }
    }
}
