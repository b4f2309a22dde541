/*
 * Journal cost check report view whose one constructor builds the controls declared in its XAML by
 * calling InitializeComponent; no other logic is defined here.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///     Interaction logic for JournalCostCheckReportWindow.xaml
/// </summary>
public partial class JournalCostCheckReportWindow
{
  public JournalCostCheckReportWindow()  => InitializeComponent();
}
