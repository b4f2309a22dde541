using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using System;
using System.Linq;

namespace OMS.Models.Shared.InventoryLocation
{
    /// <summary>
    /// Stock on one inventory location, with display text and search matching.
    /// </summary>
    public class InventoryLocationDto : NameDto, IUomInventoryLocation, IMultiSearchComparable
    {
        /// <summary>
        /// Qty on hand. Total qty of item on that location.
        /// </summary>
        public decimal QtyOnHand { get; set; }

        /// <summary>
        /// Available quantity in stock on location. QtyOnHand - AllocatedAmount
        /// </summary>
        public decimal AvailableInStock { get; set; }

        /// <summary>
        /// Available quantity in stock in base UOM on location. QtyOnHand - AllocatedAmount
        /// </summary>
        public decimal AvailableInStockInBaseUom { get; set; }

        /// <summary>
        /// Qty which is not available for new sales. Only part of it could be released on sales.
        /// </summary>
        public decimal AllocatedQty { get; set; }

        /// <summary>
        /// Allocated qty which is available to unallocate.
        /// </summary>
        public decimal AvailableToUnallocate { get; set; }

        /// <summary>
        /// Allocated qty which is not available to unallocated. It should be used for lines and will be unallocated when lines will be picked.
        /// </summary>
        public decimal UnavailableToUnallocate { get; set; }
        /// <summary>
        /// Ties the location to an order line when it is loaded for one.
        /// </summary>
        public long? LineItemId { get; set; }
        public long? ItemId { get; set; }

        public DateTime? ReceiveDate { get; set; }
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// Not serialized; clients use the UnitOfMeasure object.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        /// <summary>
        /// Null when no unit of measure is set.
        /// </summary>
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

        public InventoryLocationType LocationType { get; set; }

        /// <summary>
        /// Sort position of the location.
        /// </summary>
        public int? Index { get; set; }

        /// <summary>
        /// Display name of the LocationType enum value.
        /// </summary>
        public string LocationTypeName => AttributeHelper.GetDisplayName<InventoryLocationType>(LocationType);
        public bool IsPrimary { get; set; } //Indicates that cost and price by location should be considered
        public long? WarehouseId { get; set; }

        /// <summary>
        /// Marks the placeholder location used when the real one is not known.
        /// </summary>
        public bool Unknown { get; set; } //Indicates that this is a 'Unknown' location placeholder

        public bool IsDefaultAdjustmentLocation { get; set; }
        public bool IsDefaultReturnLocation { get; set; }

        public decimal? InReviewQty { get; set; }

        public bool IsUseFromStock { get; set; }

        public bool IsPreferred { get; set; }
        public int? PalletsCount { get; set; }
        /// <summary>
        /// Shows AvailableInStock plus AllocatedQty, then the allocated part in brackets only when
        /// above zero, then the unit. With 10 available, 2.5 allocated and unit "ea" it reads "12.5
        /// (2.5) ea".
        /// </summary>
        public string StockInfo => $"{AvailableInStock + AllocatedQty:#,0.#####}" +
                                   $"{(AllocatedQty > 0 ? $" ({AllocatedQty:#,0.#####})" : "")}" +
                                   $"{(!string.IsNullOrEmpty(UnitOfMeasureAbbreviation) ? " " + UnitOfMeasureAbbreviation : "")}";

        /// <summary>
        /// With 10 available and 2.5 allocated it reads "12.5 In Stock, 2.5 Allocated"; with no
        /// allocation the second part is left out.
        /// </summary>
        public string StockInfoDescription => $"{AvailableInStock + AllocatedQty:#,0.#####} In Stock" +
                                      $"{(AllocatedQty > 0 ? $", {AllocatedQty:#,0.#####} Allocated" : "")}";

        /// <summary>
        /// Id padded with zeros to six digits, so 42 becomes "000042"; longer ids stay as they are,
        /// and no Id gives null.
        /// </summary>
        public string Barcode => Id?.ToString().PadLeft(6, '0');

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// True when any search term equals the name, ignoring case, or equals the barcode. An
        /// empty or null list matches nothing.
        /// </summary>
        public bool Compare(params string[] search)
        {
            if (search == null || !search.Any())
                return false;

            var barcodeValue = Barcode;
            // A null Name throws here.
            var nameValue = Name.ToLowerInvariant();

            foreach (var s in search)
            {
                // A null entry in search throws here.
                if (s.ToLowerInvariant().Equals(nameValue))
                    return true;

                if (s.Equals(barcodeValue, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }

            return false;
        }
    }
}
