/*
 * Code-behind for the dialog content used to add catalog items. It derives from BaseDialogContent
 * with object as its type argument, and it adds nothing beyond loading its XAML.
 */
using DevExpress.Xpf.Editors;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for AddCatalogItemsWindow.xaml
    /// </summary>
    public partial class AddCatalogItemsWindow : View.Core.Controls.Dialog.BaseDialogContent<object>
    {
        public AddCatalogItemsWindow()
        {
            // Builds the dialog's element tree from the markup.
            this.InitializeComponent();
        }
    }
}
