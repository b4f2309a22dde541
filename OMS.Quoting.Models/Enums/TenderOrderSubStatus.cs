/*
 * Whether a tender order's quote has been sent to the customer; None is 0 and so the default.
 */
namespace OMS.Quoting.Models.Enums
{
    public enum TenderOrderSubStatus
    {
        None = 0,
        QuoteNotSentToCustomer = 1,
        QuoteWasSentToCustomer = 2
    }
}
