/*
 * Where a customer transaction comes from, from OpeningBalance (0) to CreditCardCredit (9).
 */
namespace OMS.Models.Shared.Enums.Customer;

public enum CustomerTransactionSourceType
{
    OpeningBalance,
    Invoice,
    Payment,
    ChangeGiven,
    Credit,
    Check,
    PaymentDiscount,
    JournalEntry,
    Deposit,
    CreditCardCredit
}
