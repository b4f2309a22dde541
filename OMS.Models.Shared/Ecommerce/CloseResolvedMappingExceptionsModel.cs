/*
 * Identifies one channel and the listing ids whose resolved mapping exceptions are closed.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Ecommerce
{
    public class CloseResolvedMappingExceptionsModel
    {
        public long ChannelId { get; set; }
        public IList<long> ListingIds { get; set; }
    }
}
