/*
 * Credit card record with an id and display name, card number, month and year as strings, the name
 * on the card, the CVV and billing location fields.
 */
namespace OMS.Shared.Common.Models;

public interface ICreditCard
{
    long? Id { get; set; }
    string CreditCardNumber { get; set; }
    string DisplayName { get; set; }
    string CreditCardMonth { get; set; }
    string CreditCardYear { get; set; }
    string NameOnCard { get; set; }
    string Cvv { get; set; }
    string Address { get; set; }
    string PostalCode { get; set; }
    string State { get; set; }
    string City { get; set; }
    string Country { get; set; }
}
