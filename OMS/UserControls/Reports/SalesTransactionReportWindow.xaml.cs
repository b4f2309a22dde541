
/*
 * Child control for the sales transaction report; its constructor only loads the layout declared
 * in XAML.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesTransactionReportWindow.xaml
    /// </summary>
    public partial class SalesTransactionReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesTransactionReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
