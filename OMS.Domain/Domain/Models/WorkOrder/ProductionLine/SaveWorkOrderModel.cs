using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Domain.Models.WorkOrder.ProductionLine
{
    /// <summary>
    /// A work order to save: the order (of the given type), the production line request it was
    /// made from and the tickets deleted from it.
    /// </summary>
    public class SaveWorkOrderModel
    {
        public WorkOrderType EntityType { get; set; }

        public WorkOrderModel WorkOrder { get; set; }

        public long? ProductionLineRequestId { get; set; }

        public List<long> DeletedTickets { get; set; }
    }

    /// <summary>
    /// The answer to a work order save or delete: the order as it now stands (null when the call
    /// failed), the reason it failed, and the warnings of a save (purchase orders, orders to
    /// produce and purchase requests the save could not create).
    /// </summary>
    public class SaveWorkOrderResponse
    {
        public WorkOrderModel Model { get; set; }

        public string ErrorMessage { get; set; }

        public IReadOnlyDictionary<string, string> Errors { get; set; }

        public int PurchaseOrderWarning { get; set; }

        public int OrderToProduceWarning { get; set; }

        public int PurchaseRequestWarning { get; set; }

        /// <summary>
        /// True when the save left warnings to show.
        /// </summary>
        public bool Warning => PurchaseOrderWarning > 0 || OrderToProduceWarning > 0 || PurchaseRequestWarning > 0;

        /// <summary>
        /// True when the call went through.
        /// </summary>
        public bool Success => Model != null && string.IsNullOrEmpty(ErrorMessage);
    }
}
