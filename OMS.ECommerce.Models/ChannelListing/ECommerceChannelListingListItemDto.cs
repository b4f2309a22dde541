/*
 * Flattened row for a listing grid. Channel, item, warehouse and unit of measure arrive as plain
 * strings rather than nested objects, next to price, quantities and mapping, active and deleted
 * flags. Unlike the full listing DTO, Asin and StoreType have no JsonIgnore here.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceChannelListingListItemDto : BaseDto
    {
        public string ChannelName { get; set; }

        public ECommerceChannelStoreType StoreType { get; set; }

        public string ListingSKu { get; set; }

        public string MerchantSku { get; set; }

        public string ItemName { get; set; }

        public string ListingDescription { get; set; }

        public string WarehouseName { get; set; }

        public decimal ListingPrice { get; set; }

        /// <summary>
        /// ListingQty and QtyInStock each come paired with a separately set Default value.
        /// </summary>
        public decimal ListingQtyDefault { get; set; }

        public decimal ListingQty { get; set; }

        public decimal QtyInStockDefault { get; set; }

        public decimal QtyInStock { get; set; }

        public bool IsMapped { get; set; }

        public bool InActive { get; set; }

        public string Asin { get; set; }

        public string ListingLink { get; set; }

        public string UOM { get; set; }

        public ECommerceListingType ListingType { get; set; }
        public bool IsVariation { get; set; }

        public bool Deleted { get; set; }

        public decimal? ChannelQty { get; set; }

        public string UPC { get; set; }
    }
}
