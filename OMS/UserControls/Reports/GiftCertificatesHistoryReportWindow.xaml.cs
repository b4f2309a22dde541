/*
 * Code-behind for a report view deriving from BaseChildControl; its constructor only loads the
 * XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for GiftCertificatesHistoryReportWindow.xaml
    /// </summary>
    public partial class GiftCertificatesHistoryReportWindow : BaseChildControl
    {
        public GiftCertificatesHistoryReportWindow()
        {
            // WPF-generated call that builds the elements declared in the paired XAML.
            InitializeComponent();
        }
    }
}
