/*
 * Holds the editable settings of one inventory location: warehouse, type, order index, and
 * default-role and status flags. An implicit conversion turns it into the shorter list row, so an
 * edit result can be assigned wherever an InventoryLocationListDto is expected.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.InventoryLocation
{
    public class InventoryLocationEditDto : NameDto, IContainsWarehouse
    {
        /// <summary>
        /// Not serialized; the Warehouse NameDto carries the warehouse instead.
        /// </summary>
        [JsonIgnore]
        public long? WarehouseId { get; set; }

        public NameDto Warehouse { get; set; }

        public InventoryLocationType LocationType { get; set; }

        public int? Index { get; set; }

        public bool IsDefaultReceiveLocation { get; set; }
        public bool IsDefaultPalletLocation { get; set; }
        public bool DisplayOnMovement { get; set; }

        public bool CoreLocation { get; set; }

        public bool IsDefaultPickLocation { get; set; }

        public bool DoNotSendStockToECommerce { get; set; }
        public bool Unknown { get; set; }

        public bool IsDefaultReturnLocation { get; set; }

        public bool IsInactive { get; set; }

        /// <summary>
        /// The location's row in a location list.
        /// </summary>
        public static implicit operator InventoryLocationListDto(InventoryLocationEditDto dto)
        {
            // Null maps to null. Otherwise only the id, name, type, receive and pick defaults and
            // inactive flag are copied. A missing WarehouseId becomes 0 because the list row's
            // field is not nullable; for example, null yields 0.
            return dto == null
                ? null
                : new InventoryLocationListDto
                {
                    Id = dto.Id,
                    Name = dto.Name,
                    LocationType = dto.LocationType,
                    IsDefaultReceiveLocation = dto.IsDefaultReceiveLocation,
                    IsDefaultPickLocation = dto.IsDefaultPickLocation,
                    IsInactive = dto.IsInactive,
                    WarehouseId = dto.WarehouseId ?? 0
                };
        }
    }
}
