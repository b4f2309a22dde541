/*
 * Exposes an order's optional customer id and a flag for skipping sync.
 */
namespace OMS.Shared.Common.Discount.Interfaces.Models.Order;

public interface ICustomerOrder
{
    public long? CustomerId { get; set; }

    public bool SkipSync { get; set; }
}
