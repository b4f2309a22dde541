/*
 * Choices offered by a receive date confirmation, each with display text; None has value 0.
 */
using System.ComponentModel;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs.Enums
{
    public enum ItemReceiptReceiveDateConfirmationAction
    {
        [Description("None")]
        None,

        [Description("Keep the selected Receive Date")]
        KeepExistingDate,

        [Description("Change the Receive Date to today")]
        ChangeToToday
    }
}
