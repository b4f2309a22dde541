/*
 * Header texts and TableKey for the order commission panel. It lists the sales rep, the rule
 * match, costs, commission base, sales amount, margins and commission.
 */
namespace OMS.Shared.Common.Columns
{
    public class OrderCommissionPanelColumns
    {
        public const string TableKey = "OrderCommissionPanelColumns";

        public const string SalesRep = "Sales Rep";
        public const string InvoiceNumber = "Invoice #";
        public const string Item = "Item";
        public const string UserGroup = "User Group";
        public const string Category = "Category";
        public const string User = "User";
        public const string RuleItem = "Rule Item";
        /// <summary>
        /// Several members carry texts that differ from their names: Percent is "Commission
        /// percent", OriginalCost is "COGS" and Amount is "Sales Amount".
        /// </summary>
        public const string Percent = "Commission percent";
        public const string OriginalCost = "COGS";
        public const string LandedCost = "Landed Cost";
        public const string TotalCost = "Total Cost";
        public const string CommissionBase = "Commission Base";
        public const string Amount = "Sales Amount";
        public const string GrossMargin = "Gross Margin";
        public const string NetPercent = "Net %";
        /// <summary>
        /// The category minimum and maximum margin percents sit beside NetPercent as separate
        /// columns.
        /// </summary>
        public const string CategoryMinMarginPercent = "Category Min Margin %";
        public const string CategoryMaxMarginPercent = "Category Max Margin %";
        public const string Commission = "Commission";
    }
}
