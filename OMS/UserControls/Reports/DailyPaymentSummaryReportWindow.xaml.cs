/*
 * Code-behind for a BaseChildControl view, marked with RoleAccess for
 * UserRoles.AccessDailyPaymentSummaryReport, that only loads its XAML-declared content.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for DailyPaymentSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.AccessDailyPaymentSummaryReport)]
    public partial class DailyPaymentSummaryReportWindow : BaseChildControl
    {
        public DailyPaymentSummaryReportWindow()
        {
            // Creates the elements declared in the XAML before the control is shown.
            InitializeComponent();
        }
    }
}
