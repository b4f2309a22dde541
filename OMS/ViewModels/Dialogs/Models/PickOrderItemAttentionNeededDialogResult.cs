/*
 * Result of the attention-needed dialog: the combined reason and the user's message.
 */
using OMS.Shared.Common.Enums.PickOrder;
namespace OMS.ViewModels.Dialogs.Models;

public class PickOrderItemAttentionNeededDialogResult
{
    public PickOrderItemAttentionNeededReason Reason { get; set; }
    public string Message { get; set; }
}
