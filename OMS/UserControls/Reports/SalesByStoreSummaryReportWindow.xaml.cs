/*
 * Child control for the store sales summary report, tagged through RoleAccess with the
 * SalesByStoreSummaryReport role.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByStoreSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(new UserRoles[] { UserRoles.SalesByStoreSummaryReport })]
    public partial class SalesByStoreSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {

        public SalesByStoreSummaryReportWindow()
        {
            // Must run before any named XAML element is touched.
            this.InitializeComponent();
        }
    }
}
