/*
 * Carries an optional customer identifier and item name for navigating to a customer.
 */
namespace OMS.Domain.Navigation.Customer
{
    public class ShowCustomerModel
    {
        public long? Id { get; set; }
        public string? ItemName { get; set; }
    }
}
