/*
 * Constant header texts for the scan exceptions list. The columns are date, part number and
 * description, two log fields, unit, carton and pallet counts, size and weight, location, pallet
 * and tracking fields, user and action, and a custom field.
 */
namespace OMS.Shared.Common.Columns
{
    public class ScanExceptionsListColumns
    {
        public const string TableKey = "ScanExceptionsListColumns";
        public const string Date = "Date";
        public const string MpNumber = "MP #";
        public const string Description = "Description";
        public const string ExceptionLog = "Exception Log";
        public const string SecondaryLog = "Secondary Log";
        public const string UOM = "UOM";
        public const string TotalQty = "Total Qty";
        public const string TotalUnits = "Total Units";
        public const string PiecesPerUnit = "Pieces per Unit";
        /// <summary>
        /// Texts differ from names here: UnitPerCase reads "Qty per Case", NumberOfCases reads
        /// "Num. of Cartons" and CartonPerPallet reads "Case per Pallet". The text is what a reader
        /// of the grid sees.
        /// </summary>
        public const string UnitPerCase = "Qty per Case";
        public const string NumberOfCases = "Num. of Cartons";
        public const string CartonPerPallet = "Case per Pallet";
        /// <summary>
        /// The lowercase "pallets" in "Num. of pallets" differs from the "Num. of Pallets" text in
        /// the transfer and vendor sets, so a case-sensitive match sees different strings.
        /// </summary>
        public const string NumberOfPallets = "Num. of pallets";
        public const string Size = "Size";
        public const string Weight = "Weight";
        public const string LooseQty = "Loose Qty";
        public const string Location = "Location";
        public const string Pallet = "Pallet";
        public const string PalletTo = "Pallet to";
        public const string LotNumber = "Lot #";
        public const string SerialNumber = "Serial #";
        public const string ExpirationDate = "Expiration Date";
        public const string User = "User";
        public const string Action = "Action";
        public const string CustomField = "Custom Field";
    }
}
