/*
 * Header texts for an expenses grid whose TableKey reads "Ship Order Edit Expenses" rather than
 * matching the class name. Four headers name per-line options: tax, inclusion in total, inclusion
 * in PDF and exclusion from landed cost.
 */
namespace OMS.Shared.Common.Columns
{
    public class InvoiceEditExpensesColumns
    {
        public const string TableKey = "Ship Order Edit Expenses";

        public const string Description = "Description";
        public const string Ordered = "Ordered";
        public const string Shipped = "Shipped";
        public const string Uom = "UOM";
        public const string Tax = "Tax";
        public const string IncludeInTotal = "Include in Total";
        public const string IncludeInPdf = "Include in PDF";
        public const string ExcludedFromLandedCost = "Excluded from Landed Cost";
    }
}
