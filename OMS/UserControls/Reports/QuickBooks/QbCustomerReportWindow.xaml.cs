/*
 * Customer report view on BaseChildControl, tagged RoleAccess(UserRoles.CreateQbCustomerReport);
 * its constructor only runs InitializeComponent, building the controls its XAML declares.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

[RoleAccess(UserRoles.CreateQbCustomerReport)]
public partial class QbCustomerReportWindow: BaseChildControl
{
  public QbCustomerReportWindow() => InitializeComponent();
}
