/*
 * Header texts for the CRM inventory find-items grid, plus four keys that tell the grid apart from
 * its Excel, colored Excel and email exports. The class is static and only holds constants and
 * DefaultOrder, the starting column sequence.
 */
namespace OMS.Shared.Common.Columns
{
    public static class CrmInventoryItemsColumns
    {
        /// <summary>
        /// The four keys are all distinct strings, so the grid and each export variant are told
        /// apart by key alone.
        /// </summary>
        public const string TableKey = "Inventory_CRM_Find_Items";
        public const string TableKeyExcel = "Inventory_CRM_Find_Items_Export_Excel";
        public const string TableKeyExcelWithColor = "Inventory_CRM_Find_Items_Export_Excel_With_Color";
        public const string TableKeyEmail = "Inventory_CRM_Find_Items_Export_Email";

        public const string Image = "Image";
        public const string Name = "Name";
        public const string Description = "Description";
        public const string CasePack = "Case Pack";
        public const string ExpirationDate = "Expiration Date";
        public const string UnitPrice = "Unit Price";
        public const string CasePrice = "Case Price";
        public const string UnitsAvailable = "Units Available";
        public const string Margin = "Margin";
        public const string Available = "Available";
        public const string InStock = "In Stock";
        public const string UPC = "UPC";
        public const string MPNumber = "MP #";
        public const string Cost = "Cost";
        public const string LandedCost = "Landed Cost";
        public const string TotalCost = "Total Cost";
        public const string MSRP = "MSRP";
        public const string MSRPDiscountPercent = "MSRP Disc %";
        public const string DateCreated = "Date Created";
        public const string LastReceiveDate = "Last Received On";
        public const string Category = "Category";
        public const string Brand = "Brand";
        public const string SuggestQty = "Suggest qty";
        public const string RatePerPiece = "Rate Per Piece";
        public const string Rate = "Rate";
        public const string LastCustomerPrice = "Last Customer Price";
        public const string NetPercent = "Net Percent";
        public const string NetColor = "Net Color";
        public const string NetValue = "Net Value";
        public const string TotalNetValue = "Total Net Value";
        /// <summary>
        /// Here member names and texts differ: LotNumber is "Lot", LastReceiveDate is "Last
        /// Received On", and SuggestQty is the lower-case "Suggest qty".
        /// </summary>
        public const string LotNumber = "Lot";
        public const string QuantityOnPo = "Quantity on PO";
        public const string TotalQuantity = "Total Quantity";
        public const string OfferedQuantity = "Offered Quantity";

        /// <summary>
        /// Holds 33 of the 34 column constants in their default sequence; Image is the only one
        /// left out. A new column constant needs its own entry here to be part of this order.
        /// </summary>
        public static readonly string[] DefaultOrder =
        {
            Name,
            Description,
            MPNumber,
            UPC,
            Category,
            Brand,
            DateCreated,
            LastReceiveDate,
            CasePack,
            InStock,
            Available,
            UnitsAvailable,
            LotNumber,
            ExpirationDate,
            QuantityOnPo,
            TotalQuantity,
            Cost,
            LandedCost,
            TotalCost,
            MSRP,
            MSRPDiscountPercent,
            CasePrice,
            UnitPrice,
            Margin,
            LastCustomerPrice,
            OfferedQuantity,
            SuggestQty,
            RatePerPiece,
            Rate,
            NetPercent,
            NetValue,
            TotalNetValue,
            NetColor
        };
    }
}
