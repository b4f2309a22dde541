
/*
 * Child control for the sold-by-vendor report; its only code loads the XAML layout.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SoldByVendorReportWindow.xaml
    /// </summary>
    public partial class SoldByVendorReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SoldByVendorReportWindow()
        {
            this.InitializeComponent();
        }

    }
}
