/*
 * Update model for an existing listing, keyed by the id from IdModel. It carries the item, main
 * warehouse, unit of measure, memo, active and quantity-adjust flags, package dimensions and extra
 * warehouses. It implements IContainsWarehouseContract together with a nullable WarehouseId.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Warehouse;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.ChannelListing
{
    public class SaveECommerceChannelListingModel : IdModel, IContainsWarehouseContract
    {
        public long? ItemId { get; set; }

        public long? WarehouseId { get; set; }

        public string Memo { get; set; }

        public bool InActive { get; set; }

        public bool AdjustQty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public ItemPackageDimensionDto OmsDimensions { get; set; }

        public IList<ECommerceChannelListingWarehousesDto> AdditionalWarehouses { get; set; }
    }
}
