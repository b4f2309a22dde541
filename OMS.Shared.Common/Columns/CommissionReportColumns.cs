/*
 * Holds constant strings for the commission report table. Unlike several sibling keys, its table
 * key contains a space. The other constants hold one label per column.
 */
using System;

namespace OMS.Shared.Common.Columns
{
    public static class CommissionReportColumns
    {
        public const string TableKey = "Commission Report";

        public const string SalesRep = "Sales Rep";
        public const string OrderNumber = "Order #";
        public const string SONumber = "SO #";
        public const string Category = "Category";
        public const string OrderDate = "Order Date";
        public const string Customer = "Customer";
        public const string OrderTotal = "Order Total";
        public const string CommissionSale = "Commission Sale Total";
        public const string CommissionPercent = "Commission %";
        public const string Commission = "Commission";
        public const string OpenBalance = "Open Balance";
        public const string PaymentDate = "Payment Date";
        public const string PaymentType = "Payment Type";
        public const string DaysToPay = "Days To Pay";
        public const string Age = "Age";
        /// <summary>
        /// COGS holds the text "Total Cost", so a lookup by that label finds this field rather than
        /// one whose text is COGS.
        /// </summary>
        public const string COGS = "Total Cost";
        public const string GrossMargin = "Gross Margin";
        public const string MarginPercent = "Margin %";
        public const string MarkupPercent = "Markup %";
        /// <summary>
        /// This combined label is different text from both MarginPercent and MarkupPercent, so the
        /// three are separate labels.
        /// </summary>
        public const string MarginMarkupPercentColumn = "Margin/Markup";
        public const string BillDate = "Bill Date";
        public const string BillNumber = "Bill #";
    }
}
