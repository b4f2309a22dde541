namespace OMS.Utils.Helpers;

/// <summary>
/// The buttons of a message box (DialogHelper.ShowMessageBox).
/// </summary>
public enum MessageDialogType
{
    Ok = 0,
    OkCancel = 1,
    YesNo = 2,
    YesNoCancel = 3,
}
