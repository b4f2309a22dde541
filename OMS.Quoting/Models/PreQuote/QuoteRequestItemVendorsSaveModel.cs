/*
 * One item line of a new quote request. It holds quantity, unit of measure, pricing and discount
 * data, and the ids of the vendors the line goes to.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Pricing;
using System.Collections.Generic;

namespace OMS.Quoting.Models.PreQuote
{
    public class QuoteRequestItemVendorsSaveModel
    {
        public long ItemId { get; set; }

        /// <summary>
        /// Sale Order Item ID.
        /// </summary>
        public long? SaleOrderItemId { get; set; }

        public string SKUNumber { get; set; }

        public bool DoNotShowOnComparisonScreen { get; set; }

        public long? PurchaseOrderRequestId { get; set; }

        public string ManagerNote { get; set; }

        public string Description { get; set; }

        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public PriceLevelType PriceLevelType { get; set; }

        public List<PriceLevelRateModel> PriceLevelRates { get; set; }

        public decimal? CustomerRate { get; set; }

        /// <summary>
        /// The vendors this line goes to. Vendor details are held separately in
        /// CreateQuoteRequestModel.Vendors.
        /// </summary>
        public long[] VendorIds { get; set; }

        public string ItemName { get; set; }
        
        public decimal? DiscountAmount { get; set; }
        
        public decimal? DiscountRate { get; set; }
        
        public bool IsParentLockedItem { get; set; }
        
        public bool IsAssemblyChild { get; set; }

        /// <summary>
        /// IsParentLockedItem, IsAssemblyChild and IsHeader carry the item's grouping flags.
        /// </summary>
        public bool IsHeader { get; set; }

        public int Index { get; set; }
    }
}
