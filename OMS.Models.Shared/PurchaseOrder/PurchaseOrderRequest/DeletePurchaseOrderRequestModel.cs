/*
 * Adds a purchase order request delete action type to the reason data inherited from
 * ActionReasonModel.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ActionsManager.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest
{
    public class DeletePurchaseOrderRequestModel:ActionReasonModel
    {
        public PurchaseOrderRequestDeleteActionType ActionType { get; set; }
    }
}
