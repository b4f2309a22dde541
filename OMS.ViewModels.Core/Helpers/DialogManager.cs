namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// Message boxes a view model shows for itself.
    /// </summary>
    public static class DialogManager
    {
        /// <summary>
        /// Shows the error message with the error icon; owner is the view model it is shown for.
        /// </summary>
        public static void ShowErrorMessageBox(object owner, string message)
        {
            new MessageDialog().Show(message, OMS.Shared.Common.Enums.MessageType.Error);
        }
    }
}
