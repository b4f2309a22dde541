/*
 * Full view of one channel listing as serialized with Newtonsoft.Json. The raw foreign-key ids
 * (channel customer, item, warehouse, unit of measure) are marked JsonIgnore, so JSON output
 * carries the related Item, Warehouse and UnitOfMeasure objects instead. Asin and StoreType are
 * also kept out of JSON. The listing's own figures (SKU, UPC, quantity, price, dimensions) sit
 * beside links to the item and warehouses.
 */
using Newtonsoft.Json;
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class ECommerceChannelListingDto : BaseDto, IContainsWarehouse, IUnitOfMeasured
    {
        public string ChannelName { get; set; }

        /// <summary>
        /// Excluded from JSON, like the other id fields here.
        /// </summary>
        [JsonIgnore]
        public long? ChannelCustomerId { get; set; }

        public ECommerceListingType ListingType { get; set; }

        public string ListingSKu { get; set; }

        public string MerchantSku { get; set; }

        public string ListingUpc { get; set; }

        public decimal ListingQty { get; set; }

        public decimal ListingPrice { get; set; }

        public DateTime? ListingUpdateDate { get; set; }

        public string ListingDescription { get; set; }

        [JsonIgnore]
        public long? ItemId { get; set; }

        public SellingItemModel Item { get; set; }

        [JsonIgnore]
        public long? WarehouseId { get; set; }

        public NameDto Warehouse { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// Listing-level dimensions, each nullable, kept apart from OmsDimensions below, which is
        /// an ItemPackageDimensionDto.
        /// </summary>
        public decimal? Weight { get; set; }
        public decimal? Height { get; set; }
        public decimal? Width { get; set; }
        public decimal? Length { get; set; }
        public ItemPackageDimensionDto OmsDimensions { get; set; }
        public bool InActive { get; set; }
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public string ListingLink { get; set; }

        [JsonIgnore]
        public string Asin { get; set; }

        [JsonIgnore]
        public ECommerceChannelStoreType StoreType { get; set; }

        public bool IsVariation { get; set; }

        public bool Deleted { get; set; }

        /// <summary>
        /// Nullable, so a missing channel quantity stays distinct from a quantity of zero.
        /// </summary>
        public decimal? ChannelQty { get; set; }

        /// <summary>
        /// Warehouses beyond the main WarehouseId; each entry carries its own ListingId and
        /// Warehouse.
        /// </summary>
        public IList<ECommerceChannelListingWarehousesDto> AdditionalWarehouses { get; set; }
    }
}
