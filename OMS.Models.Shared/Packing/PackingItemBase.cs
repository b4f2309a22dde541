/*
 * Packing line shared by packing DTOs: quantity, case pack, location, box type, pallet,
 * dimensions, weight, and links to a parent package and an order item. GetMergedInfo renders box
 * name, dimensions and weight as one label line, and ToString gives box type and name.
 * PackingItemInfo is a reduced form holding quantity with box and pallet names per ship order
 * item.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Models.Shared.Packing
{
    public class PackingItemBase : BaseDto
    {
        /// <summary>
        /// Child lines in ShipOrderPackingItemDto find their parent by comparing against this
        /// value.
        /// </summary>
        public Guid UniqueIdentifier { get; set; }

        public long? ParentPackingItemId { get; set; }
        public decimal? Qty { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? CasePack { get; set; }

        /// <summary>
        /// Json.NET skips these id fields, so only the nested InventoryLocation, FreightPacking and
        /// Pallet objects travel over JSON, and the ids come back null unless set again.
        /// </summary>
        [JsonIgnore]
        public long? InventoryLocationId { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }

        [JsonIgnore]
        public long? FreightPackingId { get; set; }
        public FreightPackingDto FreightPacking { get; set; }
        [JsonIgnore]
        public long? PalletId { get; set; }

        public PalletListDto Pallet { get; set; }

        public int? CaseIndex { get; set; }
        public int? OrderCaseIndex { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Height { get; set; }
        public decimal? Width { get; set; }
        public decimal? Length { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Child lookups match on this object's UniqueIdentifier, not on ParentPackingItemId, so
        /// the object must be set for nesting to be found.
        /// </summary>
        public PackingItemBase ParentPackingItem { get; set; }

        public long? OrderItemId { get; set; }

        public Guid OrderItemUniqueIdentifier { get; set; }

        public virtual string GetMergedInfo(bool addWeightLabel = true, string weightUnitOfMeasureAbbreviation = "LB")
        {
            string result = string.Empty;
            // FreightPacking must be set before calling; unlike ToString, no null check is made
            // here.
            result += FreightPacking.Name + ":  ";
            // Dimensions are printed when at least one is set, and any missing one prints as zero;
            // a tab then separates them from the weight.
            if (Length.HasValue || Width.HasValue || Height.HasValue)
            {
                result += "L: " + string.Format(RoundConstants.QtyShortStringFormat, Length.GetValueOrDefault()) + 
                    " W: " + string.Format(RoundConstants.QtyShortStringFormat, Width.GetValueOrDefault()) +
                    " H: " + string.Format(RoundConstants.QtyShortStringFormat, Height.GetValueOrDefault()) + "\t";
            }

            if (addWeightLabel)
            {
                result += "Weight:";
            }
            // Weight is always appended, as zero when unset, followed by the unit abbreviation,
            // which defaults to LB; with addWeightLabel false only the number and unit follow the
            // dimensions.
            result += " " + string.Format(RoundConstants.QtyShortStringFormat, Weight.GetValueOrDefault()) + " " + weightUnitOfMeasureAbbreviation;
            return result;
        }

        public override string ToString()
        {
            // With no FreightPacking both parts are null and the result is just ": ".
            return FreightPacking?.Type + ": " + FreightPacking?.Name;
        }
    }


    /// <summary>
    /// A simplified version of pack item. We need only to specify Qty, BoxName and PalletName
    /// </summary>
    public class PackingItemInfo
    {
        /// <summary>
        /// Ship Order Item Id
        /// </summary>
        public long ShipOrderItemId { get; set; }
        public decimal? Qty { get; set; }
        public string BoxName { get; set; }
        public string PalletName { get; set; }
    }
}
