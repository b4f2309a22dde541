/*
 * Constant header texts for the customer balance detail grid. It covers each order's type, date,
 * number, total and due date, together with customer, phone, customer balance, aging and two rep
 * columns.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class CustomerBalanceDetailReportColumns
    {
        public const string TableKey = "CustomerBalanceDetailReportColumns";
        public const string Customer = "Customer";
        public const string Phone = "Phone";
        public const string OrderType = "Order Type";
        public const string OrderDate = "Order Date";
        public const string OrderNumber = "Order Number";
        public const string OrderTotal = "Order Total";
        public const string CustomerBalance = "Customer Balance";
        public const string Aging = "Aging";
        public const string Rep = "Rep";
        public const string AltRep = "Alternative Rep";
        public const string DueDate = "Due Date";
    }
}
