
/*
 * Child control for the Slt summary report; its only code loads the XAML layout.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SltSummaryReportWindow.xaml
    /// </summary>
    public partial class SltSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SltSummaryReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
