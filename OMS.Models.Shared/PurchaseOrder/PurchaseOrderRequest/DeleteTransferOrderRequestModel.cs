/*
 * Adds a transfer order request delete action type to the reason data inherited from
 * ActionReasonModel.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest
{
    public class DeleteTransferOrderRequestModel:ActionReasonModel
    {
        public TransferOrderRequestDeleteActionType ActionType { get; set; }
    }
}
