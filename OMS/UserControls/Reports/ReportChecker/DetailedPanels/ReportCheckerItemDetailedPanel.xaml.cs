/*
 * Plain WPF UserControl panel for report checker item detail; its constructor only loads the XAML
 * layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Reports.ReportChecker.DetailedPanels;

/// <summary>
/// Interaction logic for ReportCheckerItemDetailedPanel.xaml
/// </summary>
public partial class ReportCheckerItemDetailedPanel : UserControl
{
  public ReportCheckerItemDetailedPanel()
  {
    InitializeComponent();
  }
}
