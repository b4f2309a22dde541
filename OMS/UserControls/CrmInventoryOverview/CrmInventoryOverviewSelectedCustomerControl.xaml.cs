/*
 * Code-behind for the control that shows the selected customer in the CRM inventory overview. It
 * only loads its XAML in the constructor and declares no members of its own.
 */
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewSelectedCustomerControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewSelectedCustomerControl : System.Windows.Controls.UserControl
    {
        public CrmInventoryOverviewSelectedCustomerControl()
        {
            // Anything that uses the named elements must run after this line.
            this.InitializeComponent();
        }
    }
}
