/*
 * Code-behind for the QB log exception detail panel; it only initializes XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Reports.DetailedPanels
{
    public partial class QbLogExceptionDetailedPanelControl
    {
        public QbLogExceptionDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
