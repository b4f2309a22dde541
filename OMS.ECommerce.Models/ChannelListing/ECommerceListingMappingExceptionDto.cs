/*
 * One listing mapping exception. It records the channel's SKU, ASIN, quantity and price, a details
 * text, a status and a creation time. ListingId, Qty and Price are nullable, while CreateDate is
 * always set.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base;
using System;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceListingMappingExceptionDto : BaseDto
    {
        public long? ListingId { get; set; }

        public string ChannelName { get; set; }

        public string SKU { get; set; }

        public string Asin { get; set; }

        public string ExceptionDetails { get; set; }

        public decimal? Qty { get; set; }

        public decimal? Price { get; set; }

        public ECommerceMappingExceptionStatus Status { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
