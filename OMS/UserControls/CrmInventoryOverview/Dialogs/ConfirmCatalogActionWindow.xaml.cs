/*
 * Code-behind for the dialog content that confirms a catalog action. It is based on
 * BaseDialogContent<object> and its constructor only loads the XAML.
 */
using System.Windows;

using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmCatalogActionWindow.xaml
    /// </summary>
    public partial class ConfirmCatalogActionWindow: BaseDialogContent<object>
    {
        public ConfirmCatalogActionWindow()
        {
            // Loads the markup for this dialog.
            this.InitializeComponent();
        }
    }
}
