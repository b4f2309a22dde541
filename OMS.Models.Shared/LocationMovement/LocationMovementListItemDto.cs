/*
 * Carries one location-movement row: the item, its source and destination warehouse, location and
 * pallet, the quantities, and optional carton and unit-of-measure data. IdsString derives a text
 * key from Sources, while the ids marked JsonIgnore are left out of Newtonsoft output and only the
 * matching objects are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Movement;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.LocationMovement
{
    public class LocationMovementListItemDto : IBaseListItemModel, IIdModel, IUnitOfMeasured
    {
        public long? Id { get; set; }
        /// <summary>
        /// Orders sources by Id and joins "(Id,Type)" pairs with ";", e.g. (7,A) and (3,B) give
        /// "(3,B);(7,A)". OrderBy is stable, so two sources with the same Id keep their list order.
        /// A null Sources throws.
        /// </summary>
        public string IdsString => string.Join(";", Sources.ToList().OrderBy(x => x.Id).Select(x => $"({x.Id},{x.BusinessObjectType})"));
        public IList<long> Ids { get; set; }
        public IList<NameDto> Sources { get; set; }
        public IList<NameDto> Orders { get; set; }
        public DateTime Date { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public decimal InStockQty { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal? NewQty { get; set; }
        public long WarehouseFromId { get; set; }
        public string WarehouseFromName { get; set; }
        public long? LocationFromId { get; set; }
        public string LocationFrom { get; set; }
        /// <summary>
        /// Not written to JSON; only the PalletFrom object is serialized.
        /// </summary>
        [JsonIgnore]
        public long? PalletIdFrom { get; set; }
        public PalletListDto PalletFrom { get; set; }
        /// <summary>
        /// Not written to JSON; LocationTo is serialized instead. LocationFromId, unlike this one,
        /// is serialized.
        /// </summary>
        [JsonIgnore]
        public long? LocationToId { get; set; }
        public InventoryLocationDto LocationTo { get; set; }
        public PalletListDto PalletTo { get; set; }
        /// <summary>
        /// Not written to JSON; WarehouseTo is serialized instead, while WarehouseFromId stays in
        /// the output.
        /// </summary>
        [JsonIgnore]
        public long? WarehouseToId { get; set; }
        public WarehouseDto WarehouseTo { get; set; }
        public bool AvailableOnly { get; set; }
        public MovementType Type { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        public decimal? QtyPerCarton { get; set; }
        public decimal? NumberOfCartons { get; set; }
        public decimal? NewQtyPerCarton { get; set; }
        public decimal? NewNumberOfCartons { get; set; }
        public bool HasCartonCBMRule { get; set; }
        public long? UnitOfMeasureSetId { get; set; }
        /// <summary>
        /// Not written to JSON; the UnitOfMeasure object carries the unit instead.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public decimal? ReplenishmentQty { get; set; }
        public decimal QtyOnToLocation { get; set; }
        public string ItemBarcode { get; set; }
        public bool MovePallet { get; set; }
    }
}
