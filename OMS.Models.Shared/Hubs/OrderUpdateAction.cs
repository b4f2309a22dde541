/*
 * Kind of order change reported, numbered implicitly from None (0) to OrderSplitted (4).
 */
namespace OMS.Models.Shared.Hubs;

public enum OrderUpdateAction
{
    None,
    Updated,
    Deleted,
    PaymentUpdated,
    OrderSplitted,
}
