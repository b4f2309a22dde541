/*
 * Vendor balance summary report view derived from BaseChildControl; the expression-bodied
 * constructor only calls InitializeComponent, so construction does nothing beyond building the
 * XAML-declared controls.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for VendorBalanceSummaryReportWindow.xaml
/// </summary>
public partial class VendorBalanceSummaryReportWindow :BaseChildControl
{
  public VendorBalanceSummaryReportWindow()  => InitializeComponent();
}
