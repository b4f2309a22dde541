/*
 * Plain UserControl, not a BaseChildControl, whose code-behind only runs InitializeComponent to
 * build the XAML-declared content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.ConsignmentReport
{
    /// <summary>
    /// Interaction logic for ConsignmentReportVendorCredits.xaml
    /// </summary>
    public partial class ConsignmentReportVendorCredits : UserControl
    {
        public ConsignmentReportVendorCredits()
        {
            InitializeComponent();
        }
    }
}
