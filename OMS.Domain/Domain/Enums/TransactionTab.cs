/*
 * Tabs of a transaction view, at implicit values 0 to 3.
 */
namespace OMS.Domain.Enums;

public enum TransactionTab
{
    Transaction,
    Main,
    Logs,
    Invoices
}
