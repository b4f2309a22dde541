/*
 * Result holding a flag for showing an error and its message.
 */
namespace OMS.Models.Shared.TransferOrder.Response
{
    public class MakeTransferResponseModel
    {
        public bool ShowError { get; set; }

        public string ErrorMessage { get; set; }
    }
}
