/*
 * Links an e-commerce channel customer, identified by ExternaStrlId, to an internal customer id
 * and its short customer view.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;

namespace OMS.ECommerce.Models;

public class ECommerceChannelCustomerDto : BaseDto
{
    public virtual string? ExternaStrlId { get; set; }
    public virtual long? CustomerId { get; set; }
    public CustomerShortDto? Customer { get; set; }
}
