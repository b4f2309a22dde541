/*
 * Turns a flat movement-history row, whose ids and sources come as comma-separated strings, into a
 * list DTO with parsed ids and a deduplicated list of source references. Map copies the scalar
 * fields across, splits Ids into longs, and zips three parallel comma lists (source ids, source
 * types, source numbers) position by position into NameDto entries. UnitOfMeasure on the DTO is
 * not set by Map and stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Movement;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.LocationMovement
{
    public class LocationMovementHistoryListItemDto : IBaseListItemModel, IIdModel, IUnitOfMeasured
    {
        /// <summary>
        /// Parsed by Map from the comma-separated Ids string of the model, in the same order.
        /// </summary>
        public IList<long> Ids { get; set; }
        public string BatchNumber { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// Filled by Map with one entry per distinct (Id, BusinessObjectType) pair.
        /// </summary>
        public IList<NameDto> Sources { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public long? ImageId { get; set; }
        public decimal Qty { get; set; }
        public string LocationFrom { get; set; }
        public string LocationTo { get; set; }
        public string PalletFrom { get; set; }
        public string PalletTo { get; set; }
        public string WarehouseFromName { get; set; }
        public string WarehouseToName { get; set; }
        public string UserName { get; set; }
        public decimal? QtyPerCarton { get; set; }
        public decimal? NumberOfCartons { get; set; }
        public long? Id { get; set; }
        public MovementType Type { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
    }

    public class LocationMovementHistoryListItemModel
    {
        /// <summary>
        /// Comma-separated longs, e.g. "12,15" becomes [12, 15]; an empty or non-numeric element
        /// makes long.Parse throw in Map, and a null value throws there too.
        /// </summary>
        public string Ids { get; set; }
        /// <summary>
        /// SourceIds, SourceTypes and SourceNumbers are parallel lists: element i of each describes
        /// the same source, so all three must have the same element count.
        /// </summary>
        public string SourceIds { get; set; }
        public string SourceTypes { get; set; }
        public string SourceNumbers { get; set; }
        public string BatchNumber { get; set; }
        /// <summary>
        /// Non-nullable here but nullable on the DTO, so the mapped Date always has a value.
        /// </summary>
        public DateTime Date { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public long? ImageId { get; set; }
        public decimal Qty { get; set; }
        public string LocationFrom { get; set; }
        public string LocationTo { get; set; }
        public string PalletFrom { get; set; }
        public string PalletTo { get; set; }
        public string WarehouseFromName { get; set; }
        public string WarehouseToName { get; set; }
        public string UserName { get; set; }
        public decimal? QtyPerCarton { get; set; }
        public decimal? NumberOfCartons { get; set; }
        public MovementType Type { get; set; }
        public long? UnitOfMeasureId { get; set; }

        public LocationMovementHistoryListItemDto Map()
        {
            var result = new LocationMovementHistoryListItemDto
            {
                Ids = Ids.Split(',').Select(long.Parse).ToList(),
                BatchNumber = BatchNumber,
                Date = Date,
                ItemId = ItemId,
                ItemName = ItemName,
                ItemDescription = ItemDescription,
                ImageId = ImageId,
                Qty = Qty,
                LocationFrom = LocationFrom,
                LocationTo = LocationTo,
                WarehouseFromName = WarehouseFromName,
                WarehouseToName = WarehouseToName,
                UserName = UserName,
                Sources = new List<NameDto>(),
                Type = Type,
                QtyPerCarton = QtyPerCarton,
                NumberOfCartons = NumberOfCartons,
                UnitOfMeasureId = UnitOfMeasureId,
                PalletFrom = PalletFrom,
                PalletTo = PalletTo,
            };

            // Split keeps empty entries, so input such as "1,,2" fails on long.Parse rather than
            // skipping the gap.
            var sourceIds = SourceIds.Split(',').Select(long.Parse).ToList();
            // Enum.Parse accepts either a member name or a numeric string; an unknown name throws
            // ArgumentException.
            var sourceTypes = SourceTypes.Split(',').Select(x => (BusinessObjectType)Enum.Parse(typeof(BusinessObjectType), x)).ToList();
            var sourceNumbers = SourceNumbers.Split(',').ToList();

            // Guards the position-by-position pairing below, e.g. ids "1,2" with numbers "A" gives
            // counts 2 and 1 and throws with no message.
            if (sourceIds.Count != sourceTypes.Count || sourceIds.Count != sourceNumbers.Count)
            {
                throw new InvalidOperationException();
            }

            for (int i = 0; i < sourceIds.Count; i++)
            {
                // Deduplicates on the (Id, type) pair and keeps the first number seen: ids "5,5"
                // with the same type twice and numbers "A,B" yield one source named "A". Each
                // check scans the list built so far.
                if (result.Sources.All(x => !(x.Id == sourceIds[i] && x.BusinessObjectType == sourceTypes[i])))
                {
                    result.Sources.Add(new NameDto
                    {
                        Id = sourceIds[i],
                        BusinessObjectType = sourceTypes[i],
                        Name = sourceNumbers[i],
                    });
                }
            }

            return result;
        }
    }
}
