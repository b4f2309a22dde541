/*
 * Holds the table key and column labels for the sale order expense table. Lookups must use the key
 * text "Sale Order Edit Expences" exactly as stored.
 */
namespace OMS.Shared.Common.Columns
{
    public static class SaleOrderEditExpensesColumns
    {

        public const string TableKey = "Sale Order Edit Expences";

        public const string Description = "Description";
        public const string Uom = "UOM";
        public const string MarkupPercent = "Markup %";
        public const string Amount = "Amount";
        public const string Avail = "Avail";
        public const string Status = "Status";
        public const string LinkedItems = "Linked Items";
        /// <summary>
        /// IncludeInSoTotal's text writes So out as "SO Total".
        /// </summary>
        public const string IncludeInSoTotal = "Include in SO Total";
        public const string IncludeInPdf = "Include in PDF";

    }
}
