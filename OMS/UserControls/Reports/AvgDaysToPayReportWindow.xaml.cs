/*
 * Code-behind for a BaseChildControl view that only loads its XAML-declared content.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for AvgDaysToPayReportWindow.xaml
    /// </summary>
    public partial class AvgDaysToPayReportWindow : BaseChildControl
    {
        public AvgDaysToPayReportWindow()
        {
            // Builds the XAML-defined elements; nothing else runs here.
            InitializeComponent();
        }
    }
}
