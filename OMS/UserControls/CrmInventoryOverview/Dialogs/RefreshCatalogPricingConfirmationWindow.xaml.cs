/*
 * Dialog content derived from BaseDialogContent<object>; its constructor only loads the XAML
 * layout through InitializeComponent.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public partial class RefreshCatalogPricingConfirmationWindow : BaseDialogContent<object>
    {
        /// <summary>Initializes dialog control.</summary>
        public RefreshCatalogPricingConfirmationWindow()
        {
            InitializeComponent();
        }
    }
}
