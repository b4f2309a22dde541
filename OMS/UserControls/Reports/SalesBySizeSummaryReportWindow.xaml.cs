/*
 * Child control for the size sales summary report, tagged through RoleAccess with the
 * SalesBySizeSummaryReport role.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesBySizeSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(new UserRoles[] { UserRoles.SalesBySizeSummaryReport })]
    public partial class SalesBySizeSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesBySizeSummaryReportWindow()
        {
            // Builds the controls declared in the paired XAML.
            this.InitializeComponent();
        }
    }
}
