namespace OMS.ViewModels.Dialogs.Models;

/// <summary>
/// Setup for a dialog asking the reason for an action, optionally required.
/// </summary>
public class ActionReasonDialogInitModel
{
    public bool IsReasonIsRequired { get; set; }
    /// <summary>
    /// Null presumably means no length limit on the reason text.
    /// </summary>
    public int? ReasonMaxLength { get; set; }
    public string Reason { get; set; }
    /// <summary>
    /// Caption shown over the reason box; null keeps the dialog's own caption.
    /// </summary>
    public string ReasonLabel { get; set; }
}
