/*
 * Code-behind for a BaseChildControl view, marked with RoleAccess for
 * UserRoles.AccessARAgingSummaryReport, that only loads its XAML-declared content.
 */
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for ARAgingSummaryReportWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.AccessARAgingSummaryReport)]
    public partial class ARAgingSummaryReportWindow : BaseChildControl
    {
        public ARAgingSummaryReportWindow()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
