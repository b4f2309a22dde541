/*
 * Extends BaseDto with a nullable sales order id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerBySOIdDto : BaseDto
{
    public long? SalesOrderId { get; set; }
}
