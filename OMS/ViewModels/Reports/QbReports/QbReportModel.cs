using System.ComponentModel;

namespace OMS.ViewModels.Reports.QbReports
{
    /// <summary>
    /// The QuickBooks reports the screens export.
    /// </summary>
    public enum QbReport
    {
        [Description("QB Chart Of Accounts")]
        ChartOfAccounts = 0,
    }

    /// <summary>
    /// Which QuickBooks report a screen shows.
    /// </summary>
    public class QbReportModel
    {
        public QbReport Report { get; set; }
    }
}
