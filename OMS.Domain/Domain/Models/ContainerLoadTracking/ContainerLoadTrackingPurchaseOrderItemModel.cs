using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.ContainerLoadTracking
{
    /// <summary>
    /// A purchase order assigned to a container load.
    /// </summary>
    public class ContainerLoadTrackingPurchaseOrderItemModel : IdModel
    {
        public long PurchaseOrderId { get; set; }

        /// <summary>
        /// The purchase order row assigned to the load.
        /// </summary>
        public OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto PurchaseOrderItem { get; set; }
    }
}
