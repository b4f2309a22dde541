/*
 * An SMS to send for one ship order on a route, with its message body and target phones, which
 * start as an empty list.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class SendRouteSmsNotificationContract
    {
        public long ShippingRouteId { get; set; }
        public long ShipOrderId { get; set; }
        public string Body { get; set; }
        public IList<string> Phones { get; set; } = new List<string>();
    }
}
