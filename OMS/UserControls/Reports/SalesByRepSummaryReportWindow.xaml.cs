
/*
 * Child control for the rep sales summary report; its only code loads the XAML layout.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByRepSummaryReportWindow.xaml
    /// </summary>
    public partial class SalesByRepSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByRepSummaryReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
