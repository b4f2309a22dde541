/*
 * Holds the table key and column labels for ship order expenses. Three of the columns concern
 * inclusion in the total, inclusion in the PDF, and exclusion from landed cost.
 */
namespace OMS.Shared.Common.Columns
{
    public static class ShipOrderEditExpensesColumns
    {

        public const string TableKey = "Ship Order Edit Expenses";

        public const string Description = "Description";
        public const string ShipAvailable = "Ship Available";
        public const string ShipQty = "Ship Qty";
        public const string Uom = "UOM";
        public const string Status = "Status";
        public const string IncludeInTotal = "Include in Total";
        public const string IncludeInPdf = "Include in PDF";
        /// <summary>
        /// The field ExcludedFromLandedCost has the text "Exclude from Landed Cost".
        /// </summary>
        public const string ExcludedFromLandedCost = "Exclude from Landed Cost";
    }
}
