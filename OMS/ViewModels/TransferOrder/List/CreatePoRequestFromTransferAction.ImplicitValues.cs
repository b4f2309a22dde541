/*
 * Answers when creating a PO request from a transfer; Cancel is value 0.
 */
namespace OMS.ViewModels.TransferOrder.List
{
    public enum CreatePoRequestFromTransferAction
    {
        Cancel,
        KeepTransferRequest,
        DeleteTransferRequest
    }
}
