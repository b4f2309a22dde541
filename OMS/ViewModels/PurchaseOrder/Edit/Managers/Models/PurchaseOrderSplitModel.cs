/*
 * Wraps one PurchaseOrderModel in a settable Model property.
 */
namespace OMS.ViewModels.PurchaseOrder.Edit.Managers.Models
{
    using OMS.Domain.Models.PurchaseOrders;

    public class PurchaseOrderSplitModel
    {
        public PurchaseOrderModel Model { get; set; }
    }
}
