using System.Text.Json;
using OMS.Models.Shared.Base.Bases.Domains;
using OMS.Resources;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Utils.Helpers;
using OMS.View.Core.Views.Core;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for VendorBalanceDetailReportWindow.xaml
/// </summary>
public partial class VendorBalanceDetailReportWindow :BaseChildControl
{
  /// <summary>
  /// Until InitializeComponent has run, the VendorsCbx and DataGrid fields are null. Logic that
  /// reads the selected vendor or fills the grid belongs after it.
  /// </summary>
  public VendorBalanceDetailReportWindow()  => InitializeComponent();
}
