/*
 * Pallet search criteria by location, warehouse, item, unit, pallet ids, linked document ids and
 * type, and status. Flags control scan mode, quantity loading, stock, closed pallets and which
 * shipped or transfer-linked pallets are skipped.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;

namespace OMS.Models.Shared.Filter
{
    public class PalletFilter : NameFilter
    {
        public long? InventoryLocationId { get; set; }
        /// <summary>
        /// Matches the pallet name or its barcode.
        /// </summary>
        public string NameOrBarcode { get; set; }
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public IList<long> PalletIds { get; set; }
        public IList<long> EntityIds { get; set; }
        /// <summary>
        /// Type of document (ItemReceipt/SOShip/TransferReceipt)
        /// </summary>
        public BusinessObjectType? EntityType { get; set; }
        public bool ScanMode { get; set; }
        public bool LoadQty { get; set; }
        public bool OnlyInStock { get; set; }
        /// <summary>
        /// This defaults to All rather than to the enum's default value, so a new filter starts
        /// with All unless it is set.
        /// </summary>
        public FreightPackingType Type { get; set; } = FreightPackingType.All;
        /// <summary>
        /// Unlike Type, Status is nullable, so it can be left unset.
        /// </summary>
        public PalletStatus? Status { get; set; }
        public bool WithClosed { get; set; }
        public bool SkipShipped { get; set; }
        public bool SkipLinkedToTransferOrder { get; set; }
        /// <summary>
        /// This is an optional transfer order id that sits alongside SkipLinkedToTransferOrder.
        /// </summary>
        public long? AllowedTransferOrderId { get; set; }
        public long? UnitOfMeasureId { get; set; }
    }
}
