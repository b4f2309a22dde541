/*
 * Child control for the customer summary sales report, tagged through RoleAccess with the
 * SalesByCustomerSummaryReport role; its layout is defined in XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByCustomerSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(new UserRoles[] { UserRoles.SalesByCustomerSummaryReport })]
    public partial class SalesByCustomerSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByCustomerSummaryReportWindow()
        {
            // Loads the paired XAML layout.
            this.InitializeComponent();
        }

    }
}
