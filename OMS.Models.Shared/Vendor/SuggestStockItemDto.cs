/*
 * One stock suggestion row: an item with its available and suggested quantities, optional safety
 * stock and unit of measure, and the destination warehouse.
 */
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Item;


namespace OMS.Models.Shared.Vendor
{
    public class SuggestStockItemDto
    {
        public long ItemId { get; set; }
        /// <summary>
        /// Item holds the full selling item beside the flat ItemId, ItemName and ItemType copies;
        /// nothing here keeps them in step.
        /// </summary>
        public SellingItemModel Item { get; set; }
        public string ItemName { get; set; }
        public ItemType ItemType { get; set; }
        public string ItemDescription { get; set; }
        public string ItemDepartment { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal SuggestQty { get; set; }
        public decimal? SafetyStock { get; set; }
        public long? UnitOfMeasureSetMeasureId { get; set; }
        public string UnitOfMeasureAbbreviation { get; set; }
        public long ToWarehouseId { get; set; }
        public string ToWarehouseName { get; set; }
    }
}
