/*
 * A stored card reduced for display: it has the masked DisplayName, expiry, brand, name on card
 * and billing address, but no card number or CVV. ExpDate and AddressInfo are derived as on
 * CustomerCreditCardDto. "05" and "27" give "05/27", and a missing part gives null. AddressInfo
 * gives an empty string when both address parts are empty.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.Models.Shared.Customer.CreditCard
{
    public class SavedCreditCardDto : BaseDto
    {
        public long? CustomerId { get; set; }
        public string DisplayName { get; set; }
        public string CreditCardMonth { get; set; }
        public string CreditCardYear { get; set; }
        public string ExpDate
        {
            get
            {
                if (string.IsNullOrEmpty(CreditCardMonth) || string.IsNullOrEmpty(CreditCardYear))
                {
                    return null;
                }
                else
                {
                    return CreditCardMonth + "/" + CreditCardYear;
                }

            }
        }

        public CreditCardTypes CreditCardType { get; set; }
        public string NameOnCard { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string AddressInfo
        {
            get
            {
                var result = string.Empty;
                if (!string.IsNullOrEmpty(Address))
                {
                    result += Address;
                }
                if (!string.IsNullOrEmpty(PostalCode))
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ", ";
                    }
                    result += PostalCode;
                }
                return result;
            }
        }
        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }

        public bool NotShareToChild { get; set; }

        public bool IsValidated { get; set; }
        public bool IsExpired { get; set; }
    }
}
