/*
 * Input for creating a customer card: the raw number, CVV, expiry month and year as text, brand,
 * name on card and billing address. It implements the same save and card interfaces as
 * CustomerCreditCardDto, so code written against those interfaces accepts either type.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Customer.CreditCard
{
    public class CustomerCreditCardCreateModel : BaseDto, ICustomerCreditCardSaveContract, ICreditCard
    {
        public long? CustomerId { get; set; }
        public string CreditCardNumber { get; set; }
        public string Cvv { get; set; }
        public string CreditCardMonth { get; set; }
        public string CreditCardYear { get; set; }
        public string DisplayName { get; set; }
        public CreditCardTypes CreditCardType { get; set; }
        public string NameOnCard { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }

        public bool NotShareToChild { get; set; }
    }
}
