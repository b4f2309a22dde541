/*
 * WPF UserControl code-behind with no behavior of its own; construction just loads the element
 * tree described by the matching XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.ConsignmentReport
{
    /// <summary>
    /// Interaction logic for ConsignmentReportVendorLinkedExpenses.xaml
    /// </summary>
    public partial class ConsignmentReportVendorLinkedExpenses : UserControl
    {
        public ConsignmentReportVendorLinkedExpenses()
        {
            InitializeComponent();
        }
    }
}
