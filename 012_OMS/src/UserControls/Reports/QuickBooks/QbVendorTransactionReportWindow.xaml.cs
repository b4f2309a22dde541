using System.Text.Json;
using OMS.Models.Shared.Base.Bases.Domains;
using OMS.Resources;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Utils.Helpers;
using OMS.View.Core.Views.Core;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///   Interaction logic for QbVendorTransactionReportWindow.xaml
/// </summary>
public partial class QbVendorTransactionReportWindow :BaseChildControl
{

  /// <summary>
  /// InitializeComponent assigns DataGrid. This screen's markup declares no vendor picker, unlike
  /// the customer transaction screen.
  /// </summary>
  public QbVendorTransactionReportWindow() => InitializeComponent();

}
