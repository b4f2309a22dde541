/*
 * Voucher history report view derived from BaseChildControl; its constructor only runs
 * InitializeComponent to build the controls its XAML declares.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for VoucherHistoryReportWindow.xaml
/// </summary>
public partial class VoucherHistoryReportWindow :BaseChildControl
{
  public VoucherHistoryReportWindow()  => InitializeComponent();
}
