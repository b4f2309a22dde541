/*
 * Reports whether a receipt may be saved, with an error text and flags asking for receive-date or
 * extra-receipt confirmation, the latter with its own title, message and confirm label.
 */
namespace OMS.Models.Shared.ItemReceipt
{
    public class CanReceiveItemReceiptModel
    {
        public bool CanSave { get; set; }

        public bool OverreceiveProduction { get; set; }

        public string ErrorMessage { get; set; }

        public bool RequiresReceiveDateConfirmation { get; set; }

        public bool RequiresExtraReceiptConfirmation { get; set; }

        public string ExtraReceiptTitle { get; set; }

        public string ExtraReceiptMessage { get; set; }

        public string ExtraReceiptConfirmLabel { get; set; }
    }
}
