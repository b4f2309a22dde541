/*
 * Filters the inventory count order list by number, date range, warehouse, scan location, user,
 * memo, item, bucket, brands and categories, on top of the base filter's settings. The nullable
 * fields can each be left unset.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.InventoryCount;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.List
{
    public class InventoryCountOrderFilter : BaseFilter
    {
        public string Number { get; set; }

        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }

        public long? WarehouseId { get; set; }
        public long? ScanLocationId { get; set; }
        public long? UserId { get; set; }
        public string Memo { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public InventoryCountBucket Bucket { get; set; }
        /// <summary>
        /// Lists of ids, so one filter can match several brands or categories.
        /// </summary>
        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }
    }
}
