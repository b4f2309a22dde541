/*
 * Pairs an ordering-customer Guid with an optional internal customer id and its short view.
 */
using OMS.Models.Shared.Customer;

namespace OMS.ECommerce.Models;

public class ECommerceChannelOrderingCustomerDto
{
    public Guid? Id { get; set; }

    public long? CustomerId { get; set; }

    public CustomerShortDto? Customer { get; set; }
}
