
/*
 * Child control for the department sales summary report; it adds no code of its own beyond loading
 * its XAML.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByDepartmentSummaryReportWindow.xaml
    /// </summary>
    public partial class SalesByDepartmentSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByDepartmentSummaryReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
