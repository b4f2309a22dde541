/*
 * Plain WPF UserControl code-behind holding no logic; the constructor only creates the elements
 * and named fields defined in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.ConsignmentReport
{
    /// <summary>
    /// Interaction logic for ConsignmentReportVendorConsignments.xaml
    /// </summary>
    public partial class ConsignmentReportVendorConsignments : UserControl
    {
        public ConsignmentReportVendorConsignments()
        {
            InitializeComponent();
        }
    }
}
