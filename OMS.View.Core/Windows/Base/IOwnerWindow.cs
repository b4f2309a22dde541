using OMS.View.Core.Controls.Dialog;

namespace OMS.View.Core.Windows.Base
{
    /// <summary>
    /// A main window that keeps track of the dialogs opened over it, by name, so it can close one itself.
    /// </summary>
    public interface IOwnerWindow
    {
        void DialogOpened(string name, BaseDialogControl content);

        void DialogClosed(string name, BaseDialogControl content);

        void ManuallyClose(string name);
    }
}
