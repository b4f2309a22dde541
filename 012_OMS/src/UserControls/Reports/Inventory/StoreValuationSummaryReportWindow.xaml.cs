using System.Text.Json;
using OMS.Models.Shared.Base.Bases.Domains;
using OMS.Resources;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Utils.Helpers;
using OMS.View.Core.Views.Core;

namespace OMS.UserControls.Reports.Inventory;

/// <summary>
///  Interaction logic for StoreValuationSummaryReportWindow.xaml
/// </summary>
public partial class StoreValuationSummaryReportWindow : BaseChildControl
{
  /// <summary>
  /// InitializeComponent creates the DataGrid that holds the valuation rows. Any setup of the grid
  /// must follow this call.
  /// </summary>
  public StoreValuationSummaryReportWindow()  => InitializeComponent();
}
