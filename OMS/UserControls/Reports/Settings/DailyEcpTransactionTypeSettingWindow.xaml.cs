/*
 * Settings view for daily ECP transaction types, derived from BaseChildControl; its constructor
 * only calls InitializeComponent, and no event handlers or other members are defined here.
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
///     Interaction logic for DailyEcpTransactionTypeSettingWindow.xaml
/// </summary>
public partial class DailyEcpTransactionTypeSettingWindow:BaseChildControl
{
  public DailyEcpTransactionTypeSettingWindow()  => InitializeComponent();

}
