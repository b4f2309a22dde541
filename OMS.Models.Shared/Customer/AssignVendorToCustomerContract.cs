/*
 * Pairs a customer id with a sales rep id for an assignment request.
 */
namespace OMS.Models.Shared.Customer
{
    public class AssignVendorToCustomerContract
    {
        public long CustomerId { get; set; }

        public long SalesRepId { get; set; }
    }
}
