/*
 * Defines the table key and the column label constants for the items table, which is the largest
 * set here. Each constant is compiled into its callers, so a changed value takes effect only after
 * they are rebuilt. Several field names differ from their text, which matters when matching on
 * text: "Available" belongs to AvailableInStock, "Date Created" to CreateDate, "Avg COGS" to
 * AvgCost and "SLT" to SltQty.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Columns
{
    public static class ItemsColumns
    {
        public const string TableKey = "Items";

        public const string QbSyncStatus = "QB Status";
        public const string SKU = "SKU";
        public const string Name = "Name";
        public const string Description = "Description";
        /// <summary>
        /// The text is "MP#" with no space, while the edit tables use "MP #". Exact string matches
        /// treat the two as different labels.
        /// </summary>
        public const string ManufacturerPartNumber = "MP#";
        public const string DynamicDictionary = "Dynamic Dictionary";
        public const string Department = "Department";
        public const string Brand = "Brand";
        public const string Size = "Size";
        public const string Color = "Color";
        public const string Category = "Category";
        public const string ItemClass = "Item Class";
        public const string Received = "Received";
        public const string Dropship = "Dropship";
        public const string Channel = "Channel";
        public const string InStock = "In Stock";
        public const string NegativeStock = "Negative Stock";
        public const string Allocated = "Allocated";
        public const string CreateDate = "Date Created";
        public const string AvailableInStock = "Available";
        public const string NotReserved = "Not Reserved";
        public const string SoDraftQty = "SO Draft Qty";
        /// <summary>
        /// InProduction and PendingProduction keep their second word in lowercase, unlike most
        /// labels here, which use title case.
        /// </summary>
        public const string InProduction = "In production";
        public const string PendingProduction = "Pending production";
        public const string ProducedQty = "Produced Qty";
        public const string IncomingPo = "Incoming PO";
        public const string AvailableFromIncomingPo = "Available from Incoming PO";
        public const string SltQty = "SLT";
        public const string AvailableFromSlt = "Available from SLT";
        public const string InTransit = "In Transit";        
        public const string AvgCost = "Avg COGS";
        public const string LandedCost = "Landed Cost";
        public const string TotalCost = "Total Cost";
        /// <summary>
        /// MSRP and MSRPDiscountPercent are separate columns, and the discount label shortens its
        /// text to "Disc %".
        /// </summary>
        public const string MSRP = "MSRP";
        public const string MSRPDiscountPercent = "MSRP Disc %";
        public const string InventoryValue = "Inv. Value";
        public const string LastCost = "Last Cost";
        public const string LastLandedCost = "Last Landed Cost";
        /// <summary>
        /// Total, TotalCost and InventoryValue hold three distinct labels.
        /// </summary>
        public const string Total = "Total";
        public const string SoldQty = "Sold Qty";
        public const string AvgPrice = "Avg Price";
        public const string Percent = "Percent";
        public const string PiecesPerUnit = "Pieces per Unit";
        public const string UnitsPerCase = "Units per Case";
        public const string CartonWeight = "Carton Weight";
        public const string CasePerPallet = "Case Per Pallet";
        public const string SqFtPerCase = "Sq Ft per Case";
        public const string SqFtPerPallet = "Sq Ft per Pallet";
        public const string WeightPerPallet = "Weight Per Pallet";
        public const string Uom = "UOM";
        public const string ItemImage = "Item Image";
        public const string Orderable = "Orderable";
        /// <summary>
        /// The three price level labels, A through C, are each a separate constant.
        /// </summary>
        public const string PriceLevelA = "Price Level A";
        public const string PriceLevelB = "Price Level B";
        public const string PriceLevelC = "Price Level C";
        public const string SafetyStock = "Safety Stock";
        public const string Barcode = "Barcode";
        public const string Keywords = "Keywords";
    }
}
