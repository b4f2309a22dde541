/*
 * Raw row for the location movement list, where ids, sources and orders arrive as semicolon-joined
 * strings. Map parses these into a LocationMovementListItemDto: Ids becomes a list of longs, the
 * three source strings are paired by position into distinct NameDto sources, and the three order
 * strings likewise into Orders when all three are present. The remaining fields are copied across
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LocationMovement
{
    public class LocationMovementListItemModel
    {
        /// <summary>
        /// Semicolon-separated ids such as "12;15"; Map parses each part with long.Parse, so null,
        /// empty or non-numeric parts throw.
        /// </summary>
        public string Ids { get; set; }
        /// <summary>
        /// SourceIds, SourceTypes and SourceNumbers must hold the same number of parts in matching
        /// order; Map throws InvalidOperationException otherwise.
        /// </summary>
        public string SourceIds { get; set; }
        /// <summary>
        /// Each part must be something Enum.Parse accepts for BusinessObjectType, a member name or
        /// a number.
        /// </summary>
        public string SourceTypes { get; set; }
        public string SourceNumbers { get; set; }
        /// <summary>
        /// Optional: Map assigns Orders only when OrderIds, OrderTypes and OrderNumbers are all
        /// non-empty.
        /// </summary>
        public string OrderIds { get; set; }
        public string OrderTypes { get; set; }
        public string OrderNumbers { get; set; }
        public DateTime Date { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public decimal InStockQty { get; set; }
        public decimal AvailableQty { get; set; }
        public long? PalletIdFrom { get; set; }
        public long? LocationFromId { get; set; }
        public string LocationFrom { get; set; }
        public long WarehouseFromId { get; set; }
        public string WarehouseFromName { get; set; }
        public long? WarehouseToId { get; set; }
        public long? LocationToId { get; set; }
        public long? CartonCBMRuleId { get; set; }
        public decimal? QtyPerCarton { get; set; }
        public decimal? NumberOfCartons { get; set; }
        public decimal? NewQtyPerCarton { get; set; }
        public bool HasCartonCBMRule { get; set; }
        public long? UnitOfMeasureSetId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public decimal? ReplenishmentQty { get; set; }
        public decimal QtyOnToLocation { get; set; }
        public string ItemBarcode { get; set; }

        public LocationMovementListItemDto Map()
        {
            var res = new LocationMovementListItemDto
            {
                Ids = Ids.Split(';').Select(long.Parse).ToList(),
                Sources = new List<NameDto>(),
                Date = Date,
                ItemId = ItemId,
                ItemName = ItemName,
                ItemDescription = ItemDescription,
                InStockQty = InStockQty,
                AvailableQty = AvailableQty,
                LocationFrom = LocationFrom,
                LocationFromId = LocationFromId,
                LocationToId = LocationToId,
                WarehouseFromId = WarehouseFromId,
                WarehouseFromName = WarehouseFromName,
                WarehouseToId = WarehouseToId,
                QtyPerCarton = QtyPerCarton,
                NumberOfCartons = NumberOfCartons,
                NewQtyPerCarton = NewQtyPerCarton,
                HasCartonCBMRule = HasCartonCBMRule,
                UnitOfMeasureId = UnitOfMeasureId,
                UnitOfMeasureSetId = UnitOfMeasureSetId,
                ReplenishmentQty = ReplenishmentQty,
                QtyOnToLocation = QtyOnToLocation,
                ItemBarcode = ItemBarcode,
                PalletIdFrom = PalletIdFrom,
            };

            // Unlike the order strings, the source strings are not checked for null or empty
            // before splitting, so Map needs all three filled.
            List<long> sourceIds = SourceIds.Split(';').Select(long.Parse).ToList();
            List<BusinessObjectType> sourceTypes = SourceTypes.Split(';').Select(x => (BusinessObjectType)Enum.Parse(typeof(BusinessObjectType), x)).ToList();
            // Numbers are not parsed; an empty part becomes an empty name.
            List<string> sourceNames = SourceNumbers.Split(';').ToList();
            // Parts are paired by index, so a count mismatch would misalign id, type and number;
            // this check throws before any pairing.
            if (sourceIds.Count != sourceTypes.Count || sourceIds.Count != sourceNames.Count)
            {
                throw new InvalidOperationException();
            }

            for (int i = 0; i < sourceIds.Count; i++)
            {
                res.Sources.Add(new NameDto
                {
                    Id = sourceIds[i],
                    BusinessObjectType = sourceTypes[i],
                    Name = sourceNames[i],
                });
            }

            // Keeps the first entry for each id-and-type pair: ids "5;5" with the same type twice
            // leave one source, named by the first number.
            res.Sources = res.Sources?.DistinctBy(x => new { x.Id, x.BusinessObjectType }).ToList();

            if (!string.IsNullOrEmpty(OrderIds) && !string.IsNullOrEmpty(OrderTypes) && !string.IsNullOrEmpty(OrderNumbers))
            {
                res.Orders = new List<NameDto>();
                List<long> orderIds = OrderIds.Split(';').Select(long.Parse).ToList();
                List<BusinessObjectType> orderTypes = OrderTypes.Split(';').Select(x => (BusinessObjectType)Enum.Parse(typeof(BusinessObjectType), x)).ToList();
                List<string> orderNames = OrderNumbers.Split(';').ToList();
                // Same count rule as for sources, applied only when orders are present.
                if (orderIds.Count != orderTypes.Count || orderIds.Count != orderNames.Count)
                {
                    throw new InvalidOperationException();
                }

                for (int i = 0; i < orderIds.Count; i++)
                {
                    // Same de-duplication as for sources, done while adding: a part whose id and
                    // type are already in Orders is skipped, keeping the first number.
                    if (res.Orders.FirstOrDefault(x => x.Id == orderIds[i] && x.BusinessObjectType == orderTypes[i]) == null)
                    {
                        res.Orders.Add(new NameDto
                        {
                            Id = orderIds[i],
                            BusinessObjectType = orderTypes[i],
                            Name = orderNames[i],
                        });
                    }
                }
            }

            return res;
        }
    }
}
