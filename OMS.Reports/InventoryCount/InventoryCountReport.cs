/*
 * The top-level inventory count report, whose designer part places InventoryCountItemsSubReport
 * and a DefaultHeaderSubReport. It feeds the header the row currently being printed.
 */
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.InventoryCountReport;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;

namespace OMS.Reports.InventoryCount
{
    public partial class InventoryCountReport : DevExpress.XtraReports.UI.XtraReport
    {
        #region Properties

        public bool ShowItemImage { get; set; }
        #endregion Properties
        #region Constructors 

        /// <summary> 
        /// Initializes a new instance of the <see cref="InventoryCountReport"/> class. 
        /// </summary> 
        public InventoryCountReport()
        {
            InitializeComponent();
        }


        #endregion Constructors 

        #region Private Methods
        /// <summary>
        /// Binds the header sub-report to a one-element array holding the master report's current
        /// row, so the header shows the same record. If that row is not a BaseReportRow, the array
        /// holds a single null.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var header = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var rowSource = GetCurrentRow() as BaseReportRow;
            header.DataSource = new[] { rowSource };
        }
        #endregion Private Methods
    }
}
