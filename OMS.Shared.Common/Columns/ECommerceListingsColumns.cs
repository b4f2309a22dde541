/*
 * Header texts for the e-commerce listings grid; unlike most column sets here, it defines no
 * TableKey.
 */
using System;

namespace OMS.Shared.Common.Columns
{
    public class ECommerceListingsColumns
    {
        public const string Channel = "Channel";
        public const string SKU = "SKU";
        public const string ListingType = "Listing Type";
        public const string Asin = "Asin";
        public const string ItemName = "Item Name";
        public const string Description = "Description";
        public const string Store = "Store";
        public const string ListingQty = "Listing Qty";
        public const string ChannelQty = "Channel Qty";
        public const string Uom = "UOM";
        public const string QtyInStock = "Qty in Stock";
        /// <summary>
        /// ListingQtyDefaultUom and InStockDefaultUom embed U+FEFF characters, which are invisible
        /// when shown. These texts therefore equal only strings taken from the constants
        /// themselves, not retyped header text.
        /// </summary>
        public const string ListingQtyDefaultUom = "Listing Qty Default UOM\uFEFF";
        public const string InStockDefaultUom = "\uFEFF\uFEFFIn Stock Default UOM\uFEFF";
        public const string Price = "Price";
        public const string Mapped = "Mapped";
        public const string InActive = "Inactive";
        public const string UPC = "UPC";
    }
}
