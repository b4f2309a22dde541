/*
 * Code-behind for a report child control, tagged with RoleAccess for UserRoles.ViewReports, whose
 * constructor only loads its XAML layout.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{

    /// <summary>
    /// Interaction logic for DailyStoreSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.ViewReports)]
    public partial class DailyStoreSummaryReportWindow : BaseChildControl
    {
        public DailyStoreSummaryReportWindow()
        {
            // Loads the paired XAML markup; without this call the control has no visual content.
            InitializeComponent();
        }

    }
}
