/*
 * Dialog content whose constructor just builds its XAML-declared layout through
 * InitializeComponent.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public partial class LotDetailsWindow : BaseDialogContent<object>
    {
        public LotDetailsWindow()
        {
            InitializeComponent();
        }
    }
}
