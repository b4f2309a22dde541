/*
 * Holds a customer's stored credit card: its number, expiry month and year, holder, billing
 * address, card type and flags, with the id coming from IdModel.
 */
using Newtonsoft.Json;

using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.Domain.Models.Customer
{
    public class CustomerCreditCardModel : IdModel
    {
        public long? CustomerId { get; set; }

        public string CreditCardNumber { get; set; }

        public string DisplayName { get; set; }

        public string CreditCardMonth { get; set; }

        public string CreditCardYear { get; set; }

        /// <summary>
        /// ExpDate joins month and year with a slash, so "3" and "27" give "3/27", and two null
        /// parts give "/". JsonIgnore keeps this computed value out of serialized JSON.
        /// </summary>
        [JsonIgnore]
        public string ExpDate
        {
            get
            {
                return this.CreditCardMonth + "/" + this.CreditCardYear;
            }
        }

        public string NameOnCard { get; set; }

        public string Cvv { get; set; }

        public bool NotShareToChild { get; set; }

        public string Address { get; set; }

        public string PostalCode { get; set; }

        public CreditCardTypes CreditCardType { get; set; }

        public bool IsExpired { get; set; }

        public string State { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// String formatting of a card yields DisplayName, not the card number.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
