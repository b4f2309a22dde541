/*
 * Child control for the rep detail sales report; its constructor only loads the layout defined in
 * XAML.
 */
using OMS.Domain.Models;
using System.Windows;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByRepDetailReportWindow.xaml
    /// </summary>
    public partial class SalesByRepDetailReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByRepDetailReportWindow()
        {
            this.InitializeComponent();
        }
    }
}
