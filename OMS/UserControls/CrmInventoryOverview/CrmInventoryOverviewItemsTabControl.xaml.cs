/*
 * Code-behind for the WPF user control on the items tab of the CRM inventory overview. Its
 * constructor loads the control's XAML, and it declares no fields, properties or event handlers of
 * its own.
 */
using DevExpress.Xpf.Docking;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using Expander = System.Windows.Controls.Expander;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewItemsTabControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewItemsTabControl : System.Windows.Controls.UserControl
    {
        public CrmInventoryOverviewItemsTabControl()
        {
            // InitializeComponent builds the element tree from the matching XAML and assigns its
            // named elements, so any code added here that uses those elements must come after this
            // call.
            this.InitializeComponent();
        }
    }
}
