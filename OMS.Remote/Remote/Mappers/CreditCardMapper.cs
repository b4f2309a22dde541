/*
 * Translates customer credit card data between the shared models used by the remote layer and the
 * domain models, with one method per direction or purpose. Each method builds a new object and
 * copies properties by name, without validation or null checks, so a null argument throws. The
 * methods differ mainly in which sensitive or status fields they carry across.
 */
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer.CreditCard;


namespace OMS.Remote.Mappers;

public class CreditCardMapper
{
    /// <summary>
    /// Builds the create payload from a domain card model, copying the full card number and Cvv
    /// along with the billing address, so the result holds all card data the caller supplied.
    /// </summary>
    public CustomerCreditCardCreateModel Map(CustomerCreditCardModel model)
    {
        return new CustomerCreditCardCreateModel
        {
            Id = model.Id,
            CustomerId = model.CustomerId,
            CreditCardNumber = model.CreditCardNumber,
            DisplayName = model.DisplayName,
            CreditCardMonth = model.CreditCardMonth,
            CreditCardYear = model.CreditCardYear,
            NameOnCard = model.NameOnCard,
            NotShareToChild = model.NotShareToChild,
            Cvv = model.Cvv,
            Address = model.Address,
            PostalCode = model.PostalCode,
            CreditCardType = model.CreditCardType,
            City = model.City,
            State = model.State,
            Country = model.Country,
        };
    }

    /// <summary>
    /// Turns a saved-card record into the domain model. CreditCardNumber and Cvv are not assigned
    /// here, so they keep the model's defaults. IsExpired is carried over but IsValidated is not.
    /// </summary>
    public CustomerCreditCardModel Map(SavedCreditCardDto contract)
    {
        return new CustomerCreditCardModel
        {
            Id = contract.Id,
            CustomerId = contract.CustomerId,
            DisplayName = contract.DisplayName,
            CreditCardMonth = contract.CreditCardMonth,
            CreditCardYear = contract.CreditCardYear,
            NameOnCard = contract.NameOnCard,
            NotShareToChild = contract.NotShareToChild,
            Address = contract.Address,
            PostalCode = contract.PostalCode,
            CreditCardType = contract.CreditCardType,
            City = contract.City,
            State = contract.State,
            Country = contract.Country,
            IsExpired = contract.IsExpired,
        };
    }

    /// <summary>
    /// Produces the card object used for payment requests from a saved card. It copies the same
    /// fields as the domain mapping above and also carries IsValidated, so a payment step can check
    /// both the validated and expired flags.
    /// </summary>
    public CustomerCreditCardDto MapToPaymentRequest(SavedCreditCardDto contract)
    {
        return new CustomerCreditCardDto
        {
            Id = contract.Id,
            CustomerId = contract.CustomerId,
            DisplayName = contract.DisplayName,
            CreditCardMonth = contract.CreditCardMonth,
            CreditCardYear = contract.CreditCardYear,
            NameOnCard = contract.NameOnCard,
            NotShareToChild = contract.NotShareToChild,
            Address = contract.Address,
            PostalCode = contract.PostalCode,
            CreditCardType = contract.CreditCardType,
            City = contract.City,
            State = contract.State,
            Country = contract.Country,
            IsValidated = contract.IsValidated,
            IsExpired = contract.IsExpired,
        };
    }
}
