/*
 * Code-behind for the dialog content shown after a catalog is created. It is based on
 * BaseDialogContent<object> and only loads its XAML.
 */
using System.Windows;

using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for CatalogCreatedWindow.xaml
    /// </summary>
    public partial class CatalogCreatedWindow: BaseDialogContent<object>
    {
        public CatalogCreatedWindow()
        {
            // Named elements are usable only after this line.
            this.InitializeComponent();
        }
    }
}
