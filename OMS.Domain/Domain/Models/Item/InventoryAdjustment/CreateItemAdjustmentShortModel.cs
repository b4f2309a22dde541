/*
 * Carries the inputs for creating one inventory adjustment line: quantity, cost, location, item,
 * warehouse, unit of measure and case figures, along with who added it, from which panel, and how
 * it syncs to QuickBooks.
 */
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.Item.InventoryAdjustment
{
    public class CreateItemAdjustmentShortModel
    {
        public decimal? Qty { get; set; }

        public decimal? Cost { get; set; }

        public InventoryLocationDto Location { get; set; }

        public long? ItemId { get; set; }

        public decimal? UnitPerCase { get; set; }

        public decimal? NumberOfCases { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? WarehouseId { get; set; }

        /// <summary>
        /// This property is not nullable, so it holds the enum's zero value until it is set.
        /// </summary>
        public SyncAdjustmentQBType SyncAdjustmentQBType { get; set; }


        public long? AddedById { get; set; }

        public string OrderName { get; set; }

        public BusinessObjectType AddedByType { get; set; }

        public string AddedByPanel { get; set; }
    }
}
