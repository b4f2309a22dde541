/*
 * Dialog content whose constructor only calls InitializeComponent to build its XAML layout.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public partial class SavePriceChangesWindow : BaseDialogContent<object>
    {
        public SavePriceChangesWindow()
        {
            InitializeComponent();
        }
    }
}
