/*
 * Carries a customer id and a name for a new shipping address; ToString returns the name.
 */
using OMS.Models.Shared;


namespace OMS.Domain.Models.Customer
{
    public class CreateCustomerShippingAddress
    {
        public long CustomerId { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
