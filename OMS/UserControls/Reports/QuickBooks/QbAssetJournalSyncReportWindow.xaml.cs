/*
 * Asset journal sync report view derived from BaseChildControl; construction does nothing beyond
 * InitializeComponent building the controls its XAML declares.
 */
using System.Text.Json;
using OMS.Resources;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.QuickBooks;

/// <summary>
///     Interaction logic for QbAssetJournalSyncReportWindow.xaml
/// </summary>
public partial class QbAssetJournalSyncReportWindow : BaseChildControl
{
  public QbAssetJournalSyncReportWindow() => InitializeComponent();
}
