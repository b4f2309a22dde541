using OMS.Models.Shared.Hubs;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// A change of a document's state pushed from the server while a quick view shows it; built
    /// from the order-updated push of the update-order hub.
    /// </summary>
    public class OrderStateChangedEvent
    {
        public long Id { get; set; }

        public OrderUpdateAction Action { get; set; }
    }
}
