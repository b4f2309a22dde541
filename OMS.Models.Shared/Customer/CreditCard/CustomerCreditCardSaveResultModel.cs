/*
 * Returns the saved card's id with any validation warnings. The warning list starts empty, not
 * null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.CreditCard
{
    public class CustomerCreditCardSaveResultModel
    {
        public long Id { get; set; }
        public List<string> ValidationWarnings { get; set; } = new List<string>();
    }
}
