/*
 * Holds the table key and four column label constants for the deposit list, all plain compile-time
 * strings.
 */
namespace OMS.Shared.Common.Columns
{
    public static class DepositListColumns
    {

        public const string TableKey = "Deposit List";

        public const string DepositNumber = "Deposit #";
        public const string Date = "Date";
        public const string TotalAmount = "Total Amount";
        public const string AccountTo = "Account To";
    }
}
