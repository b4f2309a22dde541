/*
 * Pairs an order's id and number with its related order state.
 */
namespace OMS.Models.Shared.Messaging
{
    public class OrderRelatedStateDto
    {
        public long OrderId { get; set; }
        public string OrderNumber { get; set; }
        public RelatedOrderStateDto RelatedOrderState { get; set; }
    }
}
