/*
 * Code-behind for the dialog content used to duplicate an offer catalog. It is based on
 * BaseDialogContent<object> and does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for DuplicateOfferCatalogWindow.xaml
    /// </summary>
    public partial class DuplicateOfferCatalogWindow: BaseDialogContent<object>
    {
        public DuplicateOfferCatalogWindow()
        {
            // Builds the dialog's element tree.
            this.InitializeComponent();
        }
    }
}
