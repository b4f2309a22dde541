namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// The buttons of a message.
    /// </summary>
    public enum MessageDialogType
    {
        Ok = 0,
        OkCancel = 1,
        YesNo = 2
    }
}
