/*
 * Settings view for daily transaction types, derived from BaseChildControl; the constructor only
 * calls InitializeComponent, with no handlers or other members defined here.
 */
using System.Text.Json;
using System.Windows;
using OMS.Reports;
using OMS.Resources;
using OMS.Shared.Common.Managers;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.Settings;

/// <summary>
///     Interaction logic for DailyTransactionTypeSettingWindow.xaml
/// </summary>
public partial class DailyTransactionTypeSettingWindow:BaseChildControl
{
  public DailyTransactionTypeSettingWindow()  => InitializeComponent();

}
