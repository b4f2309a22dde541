/*
 * Header texts for the Excel template used to bulk update item pricing, covering cost figures,
 * three price levels each with a cost difference column, customer price and last update date.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelFileTemplateBulkUpdateItemPricingColumns
    {
        public const string Name = "Name";
        public const string Description = "Description";
        public const string ListCost = "List Cost";
        public const string LastCost = "Last Cost";
        public const string AvgCost = "Avg Cost";
        public const string LandedCost = "Landed Cost";
        public const string TotalCost = "Total Cost";
        public const string PriceExDiscounts = "Price Ex Discounts";
        public const string PriceA = "Price A";
        /// <summary>
        /// Each price level is followed directly by its own difference-from-total-cost column.
        /// </summary>
        public const string TotalCostPriceADiffPercent = "Diff. between Total Cost & Price A";
        public const string PriceB = "Price B";
        public const string TotalCostPriceBDiffPercent = "Diff. between Total Cost & Price B";
        public const string PriceC = "Price C";
        public const string TotalCostPriceCDiffPercent = "Diff. between Total Cost & Price C";
        public const string CustomerPrice = "Customer Price";
        public const string DateLastUpdated = "Date last updated";
        /// <summary>
        /// The TableKey comes after the headers here and its value differs from the class name.
        /// </summary>
        public const string TableKey = "BulkUpdateItemPriceColumns";
    }
}
