/*
 * Holds the table key and column labels for loading open point of sale orders. The key text
 * repeats the class name.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PointOfSaleLoadOpenSaleOrdersListColumns
    {

        public const string TableKey = "PointOfSaleLoadOpenSaleOrdersList";

        public const string OrderNumber = "Order Number";
        public const string Store = "Store";
        public const string Customer = "Customer";
        public const string CustomerPhone = "Customer Phone";
        public const string Total = "Total";
        public const string CreatedOn = "Created On";
        /// <summary>
        /// FinishedOn is stored as "Shipping Date", while PointOfSaleOrdersListColumns uses
        /// "Finished On" for a field of the same name.
        /// </summary>
        public const string FinishedOn = "Shipping Date";
        public const string Status = "Status";
        public const string Note = "Note";
        public const string Ship = "Ship";
        public const string EmailAndSms = "Email/Sms";
        public const string Print = "Print";
        public const string Label = "Tag";
    }
}
