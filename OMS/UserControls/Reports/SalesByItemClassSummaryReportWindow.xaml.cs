
/*
 * Child control for the item-class sales summary report; it adds no code beyond loading its XAML
 * layout.
 */
namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByItemClassSummaryReportWindow.xaml
    /// </summary>
    public partial class SalesByItemClassSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByItemClassSummaryReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
