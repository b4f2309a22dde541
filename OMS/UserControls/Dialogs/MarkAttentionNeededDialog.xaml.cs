/*
 * Dialog content for marking attention needed; the code only loads its XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dialogs;

public partial class MarkAttentionNeededDialog : BaseDialogContent<object>
{
    public MarkAttentionNeededDialog()
    {
        InitializeComponent();
    }
}
