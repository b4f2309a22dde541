/*
 * Holds the bulk processing outcome: the orders whose own order should be closed, and the orders
 * to leave alone.
 */
using OMS.Models.Shared.Messaging;

namespace OMS.ViewModels.SaleOrder.Managers
{
    public class RelatedOrderProcessingDecisions
    {
        public IList<OrderRelatedStateDto> CloseOurs { get; } = new List<OrderRelatedStateDto>();

        public IList<OrderRelatedStateDto> LeaveAlone { get; } = new List<OrderRelatedStateDto>();
    }
}
