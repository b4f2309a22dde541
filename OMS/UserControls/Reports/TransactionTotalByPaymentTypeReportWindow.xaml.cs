/*
 * Report view of transaction totals by payment type, on BaseChildControl; the constructor, its one
 * member here, calls InitializeComponent to build the XAML-declared controls.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for TransactionTotalByPaymentTypeReportWindow.xaml
/// </summary>
public partial class TransactionTotalByPaymentTypeReportWindow :BaseChildControl
{
  public TransactionTotalByPaymentTypeReportWindow()  => InitializeComponent();
}
