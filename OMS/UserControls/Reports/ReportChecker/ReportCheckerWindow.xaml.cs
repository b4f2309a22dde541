/*
 * Report checker view derived from BaseChildControl; the block-bodied constructor holds only the
 * InitializeComponent call, so construction does nothing but build the controls declared in XAML.
 */
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.ReportChecker;

/// <summary>
/// Interaction logic for ReportCheckerWindow.xaml
/// </summary>
public partial class ReportCheckerWindow:BaseChildControl
{
  public ReportCheckerWindow()
  {
    InitializeComponent();
  }
}
