/*
 * Dialog content typed on object; its constructor only loads the markup layout.
 */
namespace OMS.UserControls.CommissionSettings.Dialogs;

using OMS.View.Core.Controls.Dialog;

public partial class CommissionPenaltiesExceptionsDialog : BaseDialogContent<object>
{
    public CommissionPenaltiesExceptionsDialog()
    {
        InitializeComponent();
    }
}
