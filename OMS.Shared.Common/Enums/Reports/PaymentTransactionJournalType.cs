/*
 * Marks a payment transaction journal as Normal (implicitly 0) or Reversed (1).
 */
namespace OMS.Shared.Common.Enums.Reports
{
    public enum PaymentTransactionJournalType
    {
        Normal,
        Reversed
    }
}
