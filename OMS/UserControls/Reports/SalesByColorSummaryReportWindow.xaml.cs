/*
 * Child control for the sales-by-color summary report, tagged through RoleAccess with the single
 * SalesByColorSummaryReport role.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for SalesByColorSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(new UserRoles[] { UserRoles.SalesByColorSummaryReport })]
    public partial class SalesByColorSummaryReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public SalesByColorSummaryReportWindow()
        {
            // Builds the controls declared in the paired XAML.
            this.InitializeComponent();

        }

    }
}
