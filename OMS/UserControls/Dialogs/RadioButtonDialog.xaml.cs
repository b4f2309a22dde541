using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dialogs;

public partial class RadioButtonDialog : BaseDialogContent<object>
{
    /// <summary>
    /// InitializeComponent builds the dialog body before the container shows it.
    /// </summary>
    public RadioButtonDialog()
    {
        this.InitializeComponent();
    }
}
