/*
 * Child control for the item sales summary report; it adds no code of its own beyond loading its
 * XAML.
 */
using OMS.Quoting;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByItemSummaryReportWindow.xaml
    /// </summary>
    public partial class SalesByItemSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByItemSummaryReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
