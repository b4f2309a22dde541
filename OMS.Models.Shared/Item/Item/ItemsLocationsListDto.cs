/*
 * Holds one row of an item locations list. It inherits the id and name fields from NameDto and
 * adds cost, safety stock, department, SKU and warehouse details. InStock, AvailableInStock and
 * WarehouseIds are strings rather than numbers, so any arithmetic or lookup on them needs a
 * conversion first.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Item.Item
{
    public class ItemsLocationsListDto : NameDto, IBaseListItemModel
    {
        /// <summary>
        /// Type is a plain int here, while ItemDto uses the ItemType enum.
        /// </summary>
        public int Type { get; set; }
        public string Description { get; set; }
        public decimal? SafetyStock { get; set; }
        public decimal? ItemCost { get; set; }
        public string UnitOfMeasureName { get; set; }
        public string InStock { get; set; }
        public string AvailableInStock { get; set; }
        public string WarehouseIds { get; set; }
        public string WarehouseNames { get; set; }
        public long? ParentId { get; set; }
        public bool IsParent { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; }
        public string DisplayName { get; set; }
        public string SKUNumber { get; set; }
        public bool IsInactive { get; set; }
        public string DepartmentName { get; set; }
    }
}
