/*
 * Credit card save data tied to a customer, adding the card type and the NotShareToChild flag to
 * ICreditCard.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Customer.CreditCard;

public interface ICustomerCreditCardSaveContract : ICreditCard
{
    long? CustomerId { get; set; }

    CreditCardTypes CreditCardType { get; set; }

    bool NotShareToChild { get; set; }
}
