/*
 * Jolt order statuses start at 1, so the default value 0 matches no member.
 */
namespace OMS.ECommerce.Models.JoltRemoteApi.Order
{
    public enum JoltOrderStatus
    {
        New = 1,
        MarkedAsCompleted = 2,
        Canceled = 3,
        LabelCreated = 4,
        Shipped = 5
    }
}
