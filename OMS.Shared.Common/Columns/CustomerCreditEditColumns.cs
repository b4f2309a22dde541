/*
 * Holds the table key and column label constants for the customer credit edit table, and the key
 * text is the class name itself. Because these are const, their text is compiled into each caller,
 * so a changed value takes effect only after those callers are rebuilt.
 */
namespace OMS.Shared.Common.Columns
{
    public static class CustomerCreditEditColumns
    {

        public const string TableKey = "CustomerCreditEditColumns";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string Image = "Image";
        public const string ItemQuickView = "Item Quick View";
        public const string Description = "Description";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string OriginalQty = "Original Qty";
        public const string PreviouslyReturned = "Previously Returned";
        public const string Damage = "Damage";
        public const string UnitPerCase = "Unit Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string CasePerPallet = "Case Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        /// <summary>
        /// The field is named LotNumber, but its text also covers pallets: "Lot/Pallet #".
        /// </summary>
        public const string LotNumber = "Lot/Pallet #";
        public const string Uom = "UOM";
        public const string ItemCost = "Item Cost";
        public const string TotalCost = "Total Cost";
        public const string ItemLocation = "Item Location";
        public const string Tax = "Tax";
        /// <summary>
        /// Cost, ItemCost and TotalCost hold three different strings, and none is an alias of
        /// another.
        /// </summary>
        public const string Cost = "Cost";
    }
}
