/*
 * Declares compile-time string constants for one table. TableKey holds the table's key, and each
 * other constant holds one column label. Callers can refer to these fields instead of repeating
 * the literal text.
 */
namespace OMS.Shared.Common.Columns
{
    public static class BillEditColumns
    {
        public const string TableKey = "BillEditItems";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string ItemQuickView = "Item Quick View";
        public const string Description = "Description";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string QtyPerCarton = "Qty Per Carton";
        public const string NumOfCartons = "Num. of Cartons";
        public const string CartonPerPallet = "Carton Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        /// <summary>
        /// The field is named ReturnedQty, but its text is "Return Qty". Code that matches on text
        /// has to use that value, not a form built from the field name.
        /// </summary>
        public const string ReturnedQty = "Return Qty";
        public const string CBM = "CBM";
        public const string OriginalCost = "Original Cost";
        public const string Uom = "UOM";
        public const string QtyOnPO = "Qty on PO";
        public const string Customer = "Customer";
        public const string Class = "Class";
        public const string Billable = "Billable";
        public const string PoNumber = "PO #";
        public const string Expenses = "Expenses";
        public const string Task = "Task";
    }
}
