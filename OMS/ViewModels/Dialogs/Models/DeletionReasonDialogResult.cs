/*
 * Holds the chosen deletion reason's id and name plus free-text notes.
 */
namespace OMS.ViewModels.Dialogs.Models;

public class DeletionReasonDialogResult
{
    public long DeletionReasonId { get; set; }
    public string DeletionReasonName { get; set; }
    public string Notes { get; set; }
}
