/*
 * Chart of accounts report view derived from BaseChildControl and tagged with RoleAccess for
 * UserRoles.CreateQbChartOfAccountReport; the constructor only calls InitializeComponent to build
 * the XAML-declared controls.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///     Interaction logic for QbChartOfAccountReportWindow.xaml
/// </summary>
[RoleAccess(UserRoles.CreateQbChartOfAccountReport)]
public partial class QbChartOfAccountReportWindow:BaseChildControl
{
  public QbChartOfAccountReportWindow()  => InitializeComponent();
}
