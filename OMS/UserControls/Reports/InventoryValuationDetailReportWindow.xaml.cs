/*
 * Code-behind for a report view deriving from BaseChildControl; its constructor only loads the
 * XAML layout, nothing else.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for InventoryValuationDetailReportWindow.xaml
    /// </summary>
    public partial class InventoryValuationDetailReportWindow : BaseChildControl
    {


        public InventoryValuationDetailReportWindow()
        {
            // WPF-generated call that builds the elements declared in the paired XAML.
            InitializeComponent();
        }
    }
}
