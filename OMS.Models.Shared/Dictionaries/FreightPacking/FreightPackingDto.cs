/*
 * Describes a freight packing with type, weight limit, expiry, stock quantity and location. A Guid
 * set at construction identifies the packing before it has an Id. FreightEquals compares two
 * packings on Id when both have one, and on that Guid otherwise.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.FreightPacking;
using System;

namespace OMS.Models.Shared.Dictionaries.FreightPacking
{
    public class FreightPackingDto : NameDto
    {
        public FreightPackingDto()
        {
            // Each new instance gets a fresh Guid, so two unsaved packings differ unless the Guid
            // is copied or deserialized over.
            UniqueIdentifier = Guid.NewGuid();
        }

        public FreightPackingType? Type { get; set; }

        public decimal? MaxWeight { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public decimal? InStockQty { get; set; }

        /// <summary>
        /// Read-only mirror of InStockQty.
        /// </summary>
        public decimal? Qty => InStockQty;

        public long? InventoryLocationId { get; set; }

        public long? WarehouseId { get; set; }

        public Guid UniqueIdentifier { get; set; }

        /// <summary>
        /// True for a packing of the pallet type.
        /// </summary>
        public bool IsPallet => Type == FreightPackingType.Pallet;

        public static bool FreightEquals(FreightPackingDto a, FreightPackingDto b)
        {
            // Two nulls return false, so a null never matches, not even another null.
            if (a == null && b == null)
            {
                return false;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // Ids 5 and 5 match even with different Guids, while Id 5 against a null Id falls
            // through to the Guid test.
            if (a.Id != null && b.Id != null)
            {
                return a.Id == b.Id;
            }

            return a.UniqueIdentifier == b.UniqueIdentifier;
        }
    }
}
