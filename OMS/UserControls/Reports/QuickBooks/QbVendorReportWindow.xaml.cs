/*
 * Vendor report view on BaseChildControl, marked RoleAccess(UserRoles.CreateQbVendorReport);
 * construction consists solely of InitializeComponent building the controls declared in XAML.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///   Interaction logic for QbVendorReportWindow.xaml
/// </summary>
[RoleAccess(UserRoles.CreateQbVendorReport)]
public partial class QbVendorReportWindow : BaseChildControl
{
   public QbVendorReportWindow() => InitializeComponent();
}
