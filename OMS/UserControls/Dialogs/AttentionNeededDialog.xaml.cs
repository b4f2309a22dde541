/*
 * Dialog content with no logic beyond loading its XAML layout.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dialogs;

public partial class AttentionNeededDialog : BaseDialogContent<object>
{
    public AttentionNeededDialog()
    {
        InitializeComponent();
    }
}
