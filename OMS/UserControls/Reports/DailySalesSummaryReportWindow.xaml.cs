/*
 * Code-behind for a BaseChildControl view, marked with RoleAccess for
 * UserRoles.AccessDailySalesSummaryReport, that only loads its XAML-declared content.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for DailySalesSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.AccessDailySalesSummaryReport)]
    public partial class DailySalesSummaryReportWindow : BaseChildControl
    {
        public DailySalesSummaryReportWindow()
        {
            // Creates the elements declared in the XAML before the control is shown.
            InitializeComponent();
        }
    }
}
