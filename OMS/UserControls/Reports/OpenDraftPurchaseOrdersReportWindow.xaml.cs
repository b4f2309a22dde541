/*
 * Code-behind for a report view deriving from BaseChildControl; its constructor only loads the
 * XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for OpenDraftPurchaseOrdersReportWindow.xaml
    /// </summary>
    public partial class OpenDraftPurchaseOrdersReportWindow : BaseChildControl
    {
        public OpenDraftPurchaseOrdersReportWindow()
        {
            // WPF-generated call that builds the elements declared in the paired XAML.
            InitializeComponent();
        }
    }
}
