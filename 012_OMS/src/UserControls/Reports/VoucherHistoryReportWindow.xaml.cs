using System.Text.Json;
using OMS.Models.Shared.Base.Bases.Domains;
using OMS.Models.Shared.Enums.Documents;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Utils.Helpers;
using OMS.View.Core.Views.Core;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for VoucherHistoryReportWindow.xaml
/// </summary>
public partial class VoucherHistoryReportWindow :BaseChildControl
{
  /// <summary>
  /// InitializeComponent creates the DataGrid named in the XAML. Any setup of columns or item
  /// sources has to follow this call.
  /// </summary>
  public VoucherHistoryReportWindow()  => InitializeComponent();
}
