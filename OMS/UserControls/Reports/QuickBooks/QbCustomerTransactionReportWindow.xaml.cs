/*
 * Customer transaction report view on BaseChildControl; the constructor's single
 * InitializeComponent call builds the XAML layout, and no further logic is defined here.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///   Interaction logic for QbCustomerTransactionReportWindow.xaml
/// </summary>
public partial class QbCustomerTransactionReportWindow :BaseChildControl
{

  public QbCustomerTransactionReportWindow() => InitializeComponent();

}
