/*
 * Carries the minimal fields of an inventory count request (item, warehouse, stock location,
 * change quantity and unit of measure) without the names and lists of InventoryCountRequestDto.
 */
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item.InventoryCountRequest
{
    public class InventoryCountRequestShortDto : BaseDto, IUnitOfMeasured
    {
        public long? StockLocationId { get; set; }
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public decimal? ChangeQty { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto? UnitOfMeasure { get; set; }
    }
}
