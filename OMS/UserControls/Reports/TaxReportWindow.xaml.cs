/*
 * Tax report view derived from BaseChildControl; the constructor just builds the XAML-declared
 * controls via InitializeComponent.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports;

/// <summary>
///     Interaction logic for TaxReportWindow.xaml
/// </summary>
public partial class TaxReportWindow :BaseChildControl
{
  public TaxReportWindow()  => InitializeComponent();
}
