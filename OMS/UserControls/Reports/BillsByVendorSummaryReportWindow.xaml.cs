/*
 * Code-behind for a BaseChildControl view that only loads its XAML-declared content.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for BillsByVendorSummaryReportWindow.xaml
    /// </summary>
    public partial class BillsByVendorSummaryReportWindow : BaseChildControl
    {
        public BillsByVendorSummaryReportWindow()
        {
            // Builds the XAML-defined elements; it must run before any of them is used.
            InitializeComponent();
        }
    }
}
