/*
 * Header texts for the customer credit list grid. Its TableKey, "Customer Credits", contains a
 * space and differs from the class name.
 */
namespace OMS.Shared.Common.Columns
{
    public class CustomerCreditListColumns
    {
        public const string TableKey = "Customer Credits";

        public const string CreditNumber = "Credit #";
        public const string Customer = "Customer";
        public const string Status = "Status";
        public const string ReturnDate = "Return Date";
        public const string Total = "Total";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string CustomerPO = "Customer Po";
        public const string RouteNumber = "Route #";
    }
}
