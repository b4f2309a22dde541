/*
 * Dialog content parameterized by object; the constructor's only step loads its XAML via
 * InitializeComponent.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.LocationTags.Dialogs;

public partial class ReduceLocationTagDialog: BaseDialogContent<object>
{
    public ReduceLocationTagDialog()
    {
        InitializeComponent();
    }

}
