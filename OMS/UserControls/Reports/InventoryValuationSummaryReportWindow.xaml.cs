/*
 * Code-behind for a report view deriving from BaseChildControl; its constructor only loads the
 * XAML layout, nothing else.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for InventoryValuationSummaryReportWindow.xaml
    /// </summary>
    public partial class InventoryValuationSummaryReportWindow : BaseChildControl
    {


        public InventoryValuationSummaryReportWindow()
        {
            // WPF-generated call that builds the elements declared in the paired XAML.
            InitializeComponent();
        }
    }
}
