using System.Text.Json;
using OMS.Models.Shared.Base.Bases.Domains;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Utils.Helpers;
using OMS.View.Core.Views.Core;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///   Interaction logic for QbVendorReportWindow.xaml
/// </summary>
[RoleAccess(UserRoles.CreateQbVendorReport)]
public partial class QbVendorReportWindow : BaseChildControl
{
   /// <summary>
   /// RoleAccess on this class names CreateQbVendorReport. InitializeComponent assigns DataGrid,
   /// and nothing should use the grid before this call.
   /// </summary>
   public QbVendorReportWindow() => InitializeComponent();
}
