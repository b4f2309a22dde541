/*
 * One vendor and item row for purchase order suggestions, pairing vendor and item names with stock
 * on hand, optional safety stock and unit of measure details.
 */
using OMS.Shared.Common.Enums.Item;


namespace OMS.Models.Shared.Vendor
{
    public class SuggestPurchaseOrderVendorItemDto
    {
        public long VendorId { get; set; }
        public string VendorName { get; set; }
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public string ItemDepartment { get; set; }
        /// <summary>
        /// InStock is non-nullable and reads 0 when unset, while SafetyStock can stay null.
        /// </summary>
        public decimal InStock { get; set; }
        public decimal? SafetyStock { get; set; }
        public long? UnitOfMeasureSetMeasureId { get; set; }
        public string UnitOfMeasureAbbreviation { get; set; }
    }
}
