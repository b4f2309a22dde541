/*
 * Child control for the order delete log report, tagged through RoleAccess with the
 * ShowOrderDeleteLogsReport role.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Reports
{
    /// <summary>
    ///     Interaction logic for ShowOrderDeleteLogsReportWindow.xaml
    /// </summary>
    [RoleAccess(new UserRoles[] { UserRoles.ShowOrderDeleteLogsReport })]
    public partial class ShowOrderDeleteLogsReportWindow : OMS.View.Core.UserControls.Base.BaseChildControl
    {
        public ShowOrderDeleteLogsReportWindow()
        {
            // Builds the controls declared in the paired XAML.
            this.InitializeComponent();
        }
    }
}
