namespace OMS.View.Core.Controls.Dialog
{
    /// <summary>
    /// A button a dialog offers besides closing: the status it sets on the dialog's model, whether
    /// it is the default button and whether clicking it closes the dialog.
    /// </summary>
    public class DialogButton
    {
        public string Content { get; set; }

        public object StatusName { get; set; }

        public bool IsDefault { get; set; }

        public bool CloseAfterClick { get; set; } = true;
    }

    /// <summary>
    /// The button that picks the dialog's current selection.
    /// </summary>
    public class SelectDialogButton : DialogButton
    {
        public SelectDialogButton()
        {
            Content = "Select";
        }
    }
}
