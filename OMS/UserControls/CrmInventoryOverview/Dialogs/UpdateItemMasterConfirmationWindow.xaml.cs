/*
 * Dialog content derived from BaseDialogContent<object>; the constructor just runs
 * InitializeComponent for its XAML.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public partial class UpdateItemMasterConfirmationWindow : BaseDialogContent<object>
    {
        public UpdateItemMasterConfirmationWindow()
        {
            InitializeComponent();
        }
    }
}
