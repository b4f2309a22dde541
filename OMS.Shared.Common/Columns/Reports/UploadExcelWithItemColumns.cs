/*
 * Header texts for an item Excel upload: identifiers and descriptions, class, department, brand,
 * category, vendor and stock options, sync settings, drop ship, package and raw material flags,
 * manufacturer SKUs, costs, MSRP and price levels, tax code, units of measure, per-unit, case and
 * pallet measures, case rules, item type, income, COGS and asset accounts, and error columns. A
 * last group adds color, size and item dynamic headers and serialized and lot numbered flags.
 */
using System;
using System.Collections.Generic;

namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelWithItemColumns
    {
        public const string Upc = "UPC";
        public const string Sku = "SKU #";
        public const string ImageLink = "Image Link";
        public const string ParentItem = "Parent item";
        public const string ItemName = "Item Name";
        public const string NewDescription = "New Description";
        public const string Keywords = "Keywords";
        public const string Description = "Description";
        public const string ItemClass = "Item Class";
        public const string Orderable = "Orderable";
        public const string DepartmentName = "Department Name";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string VendorName = "Vendor Name";
        public const string MarkVendorAsPreferred = "Mark Vendor as Preferred";
        public const string SafetyStock = "Safety Stock";
        public const string StockItem = "Stock Item";
        public const string CreatePoRequest = "Create PO Request";
        public const string SyncItemAs = "Sync Item As";
        /// <summary>
        /// ReplaceOnSyncItem is displayed as Replace On Sync.
        /// </summary>
        public const string ReplaceOnSyncItem = "Replace On Sync";
        public const string IsDropShip = "Is DropShip";
        public const string Package = "Package";
        public const string RawMaterial = "Raw material";
        /// <summary>
        /// Two separate headers, Manufacturer SKU and Manufacturing SKU #, differ only in wording
        /// and the # sign.
        /// </summary>
        public const string ManufacturerSku = "Manufacturer SKU";
        public const string ManufacturerSkuNumber = "Manufacturing SKU #";
        public const string OrderCost = "Order Cost";
        public const string ListCost = "List Cost";
        public const string MSRP = "MSRP";
        public const string ItemCost = "Item Cost";
        /// <summary>
        /// Item uploads use Price Level A to C, while the bulk pricing template uses Price A to C.
        /// </summary>
        public const string PriceLevelA = "Price Level A";
        public const string PriceLevelB = "Price Level B";
        public const string PriceLevelC = "Price Level C";
        public const string TaxCode = "Tax Code";
        public const string UomSet = "UOM Set";
        public const string LowestCaseUom = "Lowest Case UOM";
        public const string LowestQtyInCase = "Lowest Qty in Case UOM";
        /// <summary>
        /// The Weight, Length, Width and Height constants map to headers ending in Per Unit; the
        /// case versions below have no such suffix.
        /// </summary>
        public const string Weight = "Weight Per Unit";
        public const string Length = "Length Per Unit";
        public const string Width = "Width Per Unit";
        public const string Height = "Height Per Unit";
        public const string PiecesPerUnit = "Pieces per Unit";
        public const string UnitsPerCase = "Units per Case";
        public const string CaseLength = "Case Length";
        public const string CaseWidth = "Case Width";
        public const string CaseHeight = "Case Height";
        public const string CaseWeight = "Case Weight";
        public const string CasePerPallet = "Case Per Pallet";
        public const string SqFtPerCase = "Sq Ft per Case";
        public const string SqFtPerPallet = "Sq Ft per Pallet";
        public const string WeightPerPallet = "Weight Per Pallet";
        public const string IsDefaultCaseRule = "Is Default Case Rule";
        public const string RoundupCaseRule = "Roundup Case Rule";
        public const string ItemType = "Item Type";
        public const string IncomeAccount = "Income Account";
        public const string CogsAccount = "COGS Account";
        public const string AssetAccount = "Asset Account";
        /// <summary>
        /// Error and Error Reason come before the dynamic and tracking headers, not at the end.
        /// </summary>
        public const string Error = "Error";       
        public const string ErrorReason = "Error Reason";

        /// <summary>
        /// The constant names end in Dictionary while the headers end in Dynamic.
        /// </summary>
        public const string ColorDynamicDictionary = "Color Dynamic";
        public const string SizeDynamicDictionary = "Size Dynamic";
        public const string ItemDynamicDictionary = "Item Dynamic";
        public const string SerializedItem = "Serialized item";
        public const string LotNumbered = "Lot Numbered";
    }
}
