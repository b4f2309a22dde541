/*
 * Choices for the transfer request when a PO request is made from it.
 */
namespace OMS.ViewModels.TransferOrder.List;

public enum CreatePoRequestFromTransferAction
{
    Cancel = 0,
    KeepTransferRequest = 1,
    DeleteTransferRequest = 2
}
