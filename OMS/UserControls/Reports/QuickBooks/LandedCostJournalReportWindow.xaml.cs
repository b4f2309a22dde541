
namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///     Interaction logic for LandedCostJournalReportWindow.xaml
/// </summary>
public partial class LandedCostJournalReportWindow
{
  /// <summary>
  /// The base class is taken from the XAML root element. InitializeComponent assigns DataGrid.
  /// </summary>
  public LandedCostJournalReportWindow()  => InitializeComponent();
}
