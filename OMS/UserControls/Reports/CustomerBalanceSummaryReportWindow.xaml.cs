/*
 * Code-behind for a BaseChildControl view that only loads its XAML-declared content, with no
 * handlers or state.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for CustomerBalanceSummaryReportWindow.xaml
    /// </summary>
    public partial class CustomerBalanceSummaryReportWindow : BaseChildControl
    {
        public CustomerBalanceSummaryReportWindow()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
