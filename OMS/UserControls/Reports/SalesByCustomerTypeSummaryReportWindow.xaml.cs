
/*
 * Child control for the customer-type sales summary report; it adds no code of its own beyond
 * loading its XAML.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByCustomerTypeSummaryReportWindow.xaml
    /// </summary>
    public partial class SalesByCustomerTypeSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByCustomerTypeSummaryReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
