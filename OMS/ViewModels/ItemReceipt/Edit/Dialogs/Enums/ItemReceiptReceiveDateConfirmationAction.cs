/*
 * Choices of the receive date confirmation dialog, with each Description holding its display text;
 * None is the zero default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs.Enums;

public enum ItemReceiptReceiveDateConfirmationAction
{
    [Description("None")]
    None = 0,

    [Description("Keep the selected Receive Date")]
    KeepExistingDate = 1,

    [Description("Change the Receive Date to today")]
    ChangeToToday = 2
}
