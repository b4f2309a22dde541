/*
 * Holds the table key and column labels for the point of sale orders list. The texts largely match
 * the open sale orders list, but this set has Return where that one has Ship and Email/Sms.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PointOfSaleOrdersListColumns
    {

        public const string TableKey = "PointOfSaleOrdersList";

        public const string OrderNumber = "Order Number";
        public const string Store = "Store";
        public const string Customer = "Customer";
        public const string CustomerPhone = "Customer Phone";
        public const string Total = "Total";
        public const string CreatedOn = "Created On";
        public const string FinishedOn = "Finished On";
        public const string Status = "Status";
        public const string Note = "Note";
        public const string Return = "Return";
        public const string Print = "Print";
        /// <summary>
        /// The field named Label carries the text "Tag".
        /// </summary>
        public const string Label = "Tag";
    }
}
