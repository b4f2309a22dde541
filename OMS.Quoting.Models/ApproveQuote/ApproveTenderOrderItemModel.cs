/*
 * Editable form of a requested tender order item used when approving quotes. It adds customer
 * pricing (rate, discount amount and rate, price level and its rates), vendor names and the last
 * margin and markup percents to the item's ids, quantity and flags. The debugger shows each
 * instance by item name and original quantity.
 */
using Newtonsoft.Json;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Pricing;
using System.Collections.Generic;
using System.Diagnostics;

namespace OMS.Quoting.Models.ApproveQuote
{
    [DebuggerDisplay("ItemName:{ItemName} | OriginalQty:{OriginalQty}")]
    public class ApproveTenderOrderItemModel : IIdModel
    {
        public long? Id { get; set; }

        /// <summary>
        /// Newtonsoft.Json neither writes nor reads Index, so after deserialization it is 0 until
        /// code sets it.
        /// </summary>
        [JsonIgnore]
        public int Index { get; set; }

        public string ItemName { get; set; }

        public string SKUNumber { get; set; }

        public long ItemId { get; set; }

        public decimal OriginalQty { get; set; }

        public string Description { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public long? SaleOrderItemId { get; set; }

        public bool HasPurchaseOrder { get; set; }

        public decimal? CustomerRate { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? DiscountRate { get; set; }

        /// <summary>
        /// Not nullable, so an unset price level takes the enum's zero value rather than null.
        /// </summary>
        public PriceLevelType PriceLevelType { get; set; }

        public string VendorName { get; set; }

        public string FullVendorName { get; set; }

        public List<PriceLevelRateModel> PriceLevelRates { get; set; }

        public bool IsParentLockedItem { get; set; }

        public bool IsAssemblyChild { get; set; }

        public bool DoNotAssignVendorWhenPurchasingOrComparison { get; set; }

        public bool DoNotShowOnComparisonScreen { get; set; }

        public decimal? LastMarginPercent { get; set; }

        public decimal? LastMarkupPercent { get; set; }

        //Note: Ui fields
        public bool IsHeader { get; set; }
    }
}
