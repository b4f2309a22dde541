/*
 * Card number, holder name and expiry month and year, all held as strings. The read-only Months
 * and Years lists go alongside the month and year fields.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Payments
{
    public interface ICreditCardViewModel
    {
        string CreditCardNumber { get; set; }
        string NameOnCard { get; set; }
        string CreditCardMonth { get; set; }
        string CreditCardYear { get; set; }
        IList<string> Months { get; }
        IList<string> Years { get; }
    }
}
