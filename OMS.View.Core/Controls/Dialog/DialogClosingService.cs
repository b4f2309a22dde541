using System;

namespace OMS.View.Core.Controls.Dialog
{
    /// <summary>
    /// Handed to a dialog's closing check: calling PreventDefaultClosing tells the opener that the
    /// dialog's own closing is not to go on.
    /// </summary>
    public interface IDialogClosingService
    {
        Action PreventDefaultClosing { get; }
    }

    public class DialogClosingService : IDialogClosingService
    {
        public Action PreventDefaultClosing { get; set; }
    }
}
