/*
 * Code-behind for the dialog content used to edit lots. It is based on BaseDialogContent<object>
 * and only loads its XAML.
 */
using System.Windows;

using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for EditLotsWindow.xaml
    /// </summary>
    public partial class EditLotsWindow: BaseDialogContent<object>
    {
        public EditLotsWindow()
        {
            // Loads the markup before any element can be used.
            this.InitializeComponent();
        }
    }
}
