namespace OMS.Reports.SpecSheetMergeReport
{
    public class SpecSheetMergeSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRSubreport subreport;


        public SpecSheetMergeSubReport()
        {
            this.InitializeComponent();
        }

        private void subreport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var subreport = (SpecSheetMergeImageSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;

            if (this.GetCurrentRow() is not DataSources.SpecSheetMergeReport.SpecSheetMergeReportDataSourceItemRow row)
            {
                return;
            }

            subreport.DataSource = row.Items;
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "JALNOTIA.Reports.SpecSheetMergeReport.SpecSheetMergeSubReport.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.subreport = initializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("subreport");
            this.subreport.ReportSource = new SpecSheetMergeImageSubReport();
        }
        #endregion


    }
}
