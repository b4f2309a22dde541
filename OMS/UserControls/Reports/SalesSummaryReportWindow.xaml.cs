
/*
 * Child control for the overall sales summary report; its only code loads the XAML layout.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesSummaryReportWindow.xaml
    /// </summary>
    public partial class SalesSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesSummaryReportWindow()
        {
            this.InitializeComponent();
        }

    }
}
