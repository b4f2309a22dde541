/*
 * Header texts and TableKey for the item sold quantity list. Sales are split into day buckets
 * labeled 30, 31-60, 61-90, 91-120 and over 90.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Columns
{
    public class ItemSoldQtyListColumns
    {
        public const string TableKey = "ItemSoldQtyList";

        public const string Sku = "Sku";
        public const string Name = "Name";
        public const string ManufacturePartNumber = "Manufacture Part Number";
        public const string Description = "Description";
        /// <summary>
        /// The texts must be matched exactly, including the space after the hyphen in the 61-90 and
        /// 91-120 headers.
        /// </summary>
        public const string SoldLast30Days = "Sold Last 30 d";
        public const string SoldMore30Less60Days = "Sold Last 31-60 d";
        public const string SoldMore60Less90Days = "Sold Last 61- 90 d";
        public const string SoldMore90Less120Days = "Sold Last 91- 120 d";
        public const string SoldMore90Days = "Sold over 90 d";
        public const string SoldQty = "Sold Qty";
        public const string Rate = "Rate";
        public const string AvailableStock = "Available Stock";
        /// <summary>
        /// NotReserved and AvailableStock are two separate stock columns.
        /// </summary>
        public const string NotReserved = "Not Reserved";
        public const string IncomingPo = "Incoming PO";
        public const string ListCost = "List Cost";
        public const string LastCost = "Last Cost";
        public const string Vendor = "Vendor";
    }
}
