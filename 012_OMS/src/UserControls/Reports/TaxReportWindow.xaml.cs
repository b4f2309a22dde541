using System.Text.Json;
using OMS.Models.Shared.Base.Bases.Domains;
using OMS.Models.Shared.Enums.Documents;
using OMS.Resources;
using OMS.Reports.Models.Report;
using OMS.Reports.Processing;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Utils.Helpers;
using OMS.View.Core.Views.Core;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for TaxReportWindow.xaml
/// </summary>
public partial class TaxReportWindow :BaseChildControl
{
  /// <summary>
  /// InitializeComponent loads the XAML and assigns the named DataGrid field. Any code that touches
  /// DataGrid must run after this call, or the field is still null.
  /// </summary>
  public TaxReportWindow()  => InitializeComponent();
}
