/*
 * Customer details for a payment: an optional id, contact data, billing address, account number
 * and payment terms as text.
 */
namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentCustomerInfo
{
    public long? Id { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string BillingAddress { get; set; }
    public string AccountNo { get; set; }
    public string PaymentTerms { get; set; }
}
