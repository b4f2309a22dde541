/*
 * Same request as MarkAttentionNeededByUidContract, but it names the order by IdTypeModel and adds
 * an optional shipping route id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.AttentionNeededReason
{
    public class MarkAttentionNeededContract
    {
        public IdTypeModel Order { get; set; }
        public long AttentionId { get; set; }
        public string Description { get; set; }
        public long? ShippingRouteId { get; set; }
    }
}
