/*
 * Extends SellingItemModel with optional department, brand and category ids and names and an
 * update date.
 */
using System;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class SellingItemModelEx : SellingItemModel
    {
        public long? DepartmentId { get; set; }
        public string? DepartmentName { get; set; }

        public long? BrandId { get; set; }
        public string? BrandName { get; set; }

        public long? CategoryId { get; set; }
        public string? CategoryName { get; set; }

        public DateTime? UpdateDate { get; set; }
    }
}
