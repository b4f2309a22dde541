/*
 * Vendor balance detail report view on BaseChildControl; its constructor only builds the controls
 * declared in XAML via InitializeComponent.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for VendorBalanceDetailReportWindow.xaml
/// </summary>
public partial class VendorBalanceDetailReportWindow :BaseChildControl
{
  public VendorBalanceDetailReportWindow()  => InitializeComponent();
}
