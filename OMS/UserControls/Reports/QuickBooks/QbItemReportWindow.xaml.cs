/*
 * Item report view derived from BaseChildControl and marked
 * RoleAccess(UserRoles.CreateQbItemReport); the expression-bodied constructor only calls
 * InitializeComponent to build its XAML-declared controls.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///   Interaction logic for QbItemReportWindow.xaml
/// </summary>
[RoleAccess(UserRoles.CreateQbItemReport)]
public partial class QbItemReportWindow : BaseChildControl
{
   public QbItemReportWindow() =>  InitializeComponent();
}
