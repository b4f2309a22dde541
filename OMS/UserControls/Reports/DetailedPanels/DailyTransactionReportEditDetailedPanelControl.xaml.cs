/*
 * Code-behind for the daily transaction report edit panel; it only initializes its XAML content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Reports.DetailedPanels
{
    public partial class DailyTransactionReportEditDetailedPanelControl
    {
        public DailyTransactionReportEditDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
