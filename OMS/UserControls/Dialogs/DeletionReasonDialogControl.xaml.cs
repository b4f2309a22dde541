/*
 * Deletion reason dialog content whose code only initializes its XAML components.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dialogs;

public partial class DeletionReasonDialogControl : BaseDialogContent<object>
{
    public DeletionReasonDialogControl()
    {
        InitializeComponent();
    }
}
