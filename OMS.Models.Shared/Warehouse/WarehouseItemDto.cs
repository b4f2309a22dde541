/*
 * Carries one item's stock settings and quantities at a warehouse, its unit of measure, and six
 * default inventory locations: receive, pick, movement, customer credit, adjustment and stock
 * check. Each location is held as an id plus a loaded InventoryLocationDto, and the location ids
 * are hidden from JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Warehouse
{
    public class WarehouseItemDto : NameDto, IUnitOfMeasured, IUomWarehouseItem
    {
        public decimal? SafetyStockQty { get; set; }

        public FillItemStockAction FillStockAction { get; set; }

        public decimal? ReFillStockQty { get; set; }

        public decimal? ReplenishmentQty { get; set; }

        public decimal? OutboundStockQty { get; set; }

        public decimal? AvailableQty { get; set; }

        /// <summary>
        /// Unlike the location ids, this id is not JsonIgnore, so it is serialized alongside
        /// UnitOfMeasure.
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// Read-only and always follows UnitOfMeasure. Through null-conditional access it is null
        /// whenever UnitOfMeasure is null.
        /// </summary>
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

        public bool ExcludeItemForCurrentStoreOnPOSnMobile { get; set; }

        public bool NotNotifyLowStock { get; set; }

        /// <summary>
        /// A non-nullable long, so an unset ItemId reads as 0 rather than null.
        /// </summary>
        public long ItemId { get; set; }

        [JsonIgnore]
        public long? DefaultReceiveLocationId { get; set; }

        public InventoryLocationDto DefaultReceiveLocation { get; set; }

        [JsonIgnore]
        public long? DefaultPickLocationId { get; set; }

        public InventoryLocationDto DefaultPickLocation { get; set; }

        [JsonIgnore]
        public long? DefaultMovementLocationId { get; set; }

        public InventoryLocationDto DefaultMovementLocation { get; set; }

        [JsonIgnore]
        public long? DefaultCustomerCreditLocationId { get; set; }

        public InventoryLocationDto DefaultCustomerCreditLocation { get; set; }

        [JsonIgnore]
        public long? DefaultAdjustmentLocationId { get; set; }

        public InventoryLocationDto DefaultAdjustmentLocation { get; set; }

        [JsonIgnore]
        public long? DefaultCheckStockLocationId { get; set; }

        public InventoryLocationDto DefaultCheckStockLocation { get; set; }
    }
}
