namespace OMS.ViewModels.Core.Helpers
{
    // Read by the code, not declared in the first commit.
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
