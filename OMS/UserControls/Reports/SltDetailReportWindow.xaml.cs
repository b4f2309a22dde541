
/*
 * Child control for the Slt detail report; its only code loads the XAML layout.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SltDetailReportWindow.xaml
    /// </summary>
    public partial class SltDetailReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SltDetailReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
