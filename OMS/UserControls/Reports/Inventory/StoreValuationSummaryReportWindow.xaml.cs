/*
 * Report view derived from BaseChildControl; the constructor only runs InitializeComponent to
 * build the controls declared in its XAML.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.Inventory;

/// <summary>
///  Interaction logic for StoreValuationSummaryReportWindow.xaml
/// </summary>
public partial class StoreValuationSummaryReportWindow : BaseChildControl
{
  public StoreValuationSummaryReportWindow()  => InitializeComponent();
}
