/*
 * Vendor transaction report view on BaseChildControl; its constructor only calls
 * InitializeComponent to build the controls declared in XAML.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///   Interaction logic for QbVendorTransactionReportWindow.xaml
/// </summary>
public partial class QbVendorTransactionReportWindow :BaseChildControl
{

  public QbVendorTransactionReportWindow() => InitializeComponent();

}
