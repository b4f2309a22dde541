namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// A message for MessageDialog's OK and OK/Cancel dialogs: its text and caption, and what to
    /// do for each answer.
    /// </summary>
    public class MessageDialogProperties
    {
        public string Message { get; set; }

        public string Title { get; set; }

        public System.Action OnOkAction { get; set; }

        public System.Action OnCancelAction { get; set; }
    }
}
