/*
 * Day-by-day comparison dialog content deriving from BaseDialogContent<object>; the constructor
 * only builds its XAML-declared controls through InitializeComponent.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Reports.ReportChecker;

/// <summary>
///     Interaction logic for ReportCheckerCompareDayByDayDialog.xaml
/// </summary>
public partial class ReportCheckerCompareDayByDayDialog : BaseDialogContent<object>
{
  public ReportCheckerCompareDayByDayDialog()  => InitializeComponent();
}
