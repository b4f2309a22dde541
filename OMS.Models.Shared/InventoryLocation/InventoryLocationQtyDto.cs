/*
 * Holds one location's quantities for an item, with pallet, sale order and last count adjustment
 * details, and derives the available amount from them.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.InventoryLocation
{
    public class InventoryLocationQtyDto : NameDto
    {
        public long? ItemId { get; set; }

        public long? WarehouseId { get; set; }

        public decimal Qty { get; set; }
        public decimal WithPalletQty { get; set; }
        public decimal AllocatedQty { get; set; }
        /// <summary>
        /// Not serialized. It is computed as Qty minus AllocatedQty and never falls below zero; for
        /// example, Qty 5 and AllocatedQty 8 give -3, which is returned as 0.
        /// </summary>
        [JsonIgnore]
        public decimal AvailableQty
        {
            get
            {
                var available = Qty - AllocatedQty;
                if (available < 0)
                    return 0;

                return available;
            }
        }
        public InventoryLocationType LocationType { get; set; }
        public DateTime? LastCountAdjustmentDate { get; set; }
        public long? PalletId { get; set; }
        public string PalletIdsStr { get; set; }

        public long? SaleOrderId { get; set; }
        public string SONumber { get; set; }
    }
}
